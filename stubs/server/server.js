// Stand-in for the game server, for local runs and tests of the Unity client (src/*.cs).
// It is built only from how the client scripts call the server; state lives in memory,
// seeded from seed.json at start.
/*
 Game rules applied here:
 - Times are whole seconds since 2010-01-01T00:00:00Z. A turn lasts GoldInterval * timeScale
   seconds for gold miners, JalnelixInterval * timeScale for jalnelix contract miners.
 - Hiring a gold miner and adding hours both cost (rank cost) x hours, paid in cash.
 - Entering a location not yet owned buys it for its cost in cash.
 - Placing a miner: it must be idle and the spot free on an owned location. A gold miner uses
   hoursToAssign (1..hireDuration) of its hours and earns the location's goldperturn per turn
   until TimeOfStart + AssignedHours turns. Past that it stops earning and stays on its spot
   while it holds stock; with nothing in hand it goes idle. A contract miner
   needs no hours, earns contractPerTurn per turn, at most collectsRemaining turns' worth in hand.
 - miner:calculate credits whole turns since LastCollectTime to stockInHand.
 - Collecting moves stockInHand to the player's gold (gold miner, which goes idle when past its
   assigned time) or jalnelix (contract miner, which uses up one collect; with none left it goes idle).
 - Selling gold: cash += buyer price x amount. Selling jalnelix only takes it away.
 - A contract miner comes only from the portal route POST /portal/contracts.
*/
'use strict';
const http = require('http');
const crypto = require('crypto');
const fs = require('fs');
const path = require('path');
const { Server } = require('socket.io');

const seed = JSON.parse(fs.readFileSync(path.join(__dirname, 'seed.json'), 'utf8'));
const SECRET = process.env.JWT_SECRET || crypto.randomBytes(32).toString('hex');
const EPOCH = Date.UTC(2010, 0, 1);
const now = () => Math.floor((Date.now() - EPOCH) / 1000);
const round = (x) => Math.round(x * 1e6) / 1e6;
const newId = () => crypto.randomBytes(12).toString('hex');

function setting(key) {
  const e = seed.settings.find((s) => s.game === 'oakzmining' && s.key === key);
  return e ? e.value : 1;
}
const interval = (m) => (m.minerType === 1 ? setting('JalnelixInterval') : setting('GoldInterval')) * setting('timeScale');

// ---- state ----
const players = new Map();
for (const p of seed.players) {
  players.set(p.id, {
    ...p,
    owned: new Set(seed.locations.filter((l) => l.purchased).map((l) => l.rank)),
    miners: [],
    cacheId: newId(),
  });
}
const locationByRank = (r) => seed.locations.find((l) => String(l.rank) === String(r));
const start = now();
for (const m of seed.miners) {
  const { owner, ...miner } = m;
  const loc = locationByRank(miner.location);
  players.get(owner).miners.push({
    ...miner,
    continent: loc ? loc.continent : '', country: loc ? loc.country : '', city: loc ? loc.city : '',
    TimeOfStart: miner.isAvailable ? 0 : start, LastCollectTime: miner.isAvailable ? 0 : start,
  });
}

// ---- tokens ----
const b64u = (buf) => Buffer.from(buf).toString('base64url');
const sign = (data) => crypto.createHmac('sha256', SECRET).update(data).digest('base64url');
function makeToken(p) {
  const iat = Math.floor(Date.now() / 1000);
  const head = b64u(JSON.stringify({ alg: 'HS256', typ: 'JWT' }));
  const body = b64u(JSON.stringify({ uid: p.id, data: { email: p.email, isBanned: false }, iat, exp: iat + 86400 }));
  return `${head}.${body}.${sign(head + '.' + body)}`;
}
function checkToken(token) {
  const parts = typeof token === 'string' ? token.split('.') : [];
  if (parts.length !== 3) return { error: 'Malformed token' };
  const want = Buffer.from(sign(parts[0] + '.' + parts[1]));
  const got = Buffer.from(parts[2]);
  if (want.length !== got.length || !crypto.timingSafeEqual(want, got)) return { error: 'Invalid token signature' };
  let payload;
  try { payload = JSON.parse(Buffer.from(parts[1], 'base64url').toString('utf8')); } catch { return { error: 'Malformed token' }; }
  if (!(payload.exp > Date.now() / 1000)) return { error: 'Token expired' };
  const p = players.get(payload.uid);
  if (!p) return { error: 'Unknown player' };
  return { player: p };
}

// ---- helpers ----
let io;
const room = (p) => 'player:' + p.id;
const money = (p) => ({ cash: String(p.cash), gold: String(p.gold), jalnelix: String(p.jalnelix) });
const minerList = (p) => ({ MinerListCasheId: p.cacheId, miners: p.miners });
function pushMoney(p) { io.to(room(p)).emit('player:moneyChange', money(p)); }
function pushMiners(p) { p.cacheId = newId(); io.to(room(p)).emit('player:hiredMiners', minerList(p)); }
const fail = (socket, message) => socket.emit('game:message', { success: false, message });
const intArg = (v) => (/^\s*-?\d+\s*$/.test(String(v)) ? parseInt(v, 10) : NaN);
const numArg = (v) => (typeof v === 'string' && v.trim() !== '' ? Number(v) : typeof v === 'number' ? v : NaN);

// When a gold miner's assigned hours run out.
const workEnd = (m) => m.TimeOfStart + m.AssignedHours * interval(m);
function makeIdle(m) { m.isAvailable = true; m.location = ''; m.minespot = ''; }

// Credits whole turns since LastCollectTime; returns true when the miner changed.
function accrue(m, t) {
  if (m.isAvailable) return false;
  const iv = interval(m);
  if (m.minerType === 1) {
    const turns = Math.floor((t - m.LastCollectTime) / iv);
    if (turns <= 0) return false;
    const cap = m.user_product_id.collectsRemaining * m.perTurn;
    m.stockInHand = round(Math.max(m.stockInHand, Math.min(cap, m.stockInHand + turns * m.perTurn)));
    m.LastCollectTime += turns * iv;
    return true;
  }
  const end = workEnd(m);
  const turns = Math.floor((Math.min(t, end) - m.LastCollectTime) / iv);
  let changed = false;
  if (turns > 0) {
    m.stockInHand = round(m.stockInHand + turns * m.perTurn);
    m.LastCollectTime += turns * iv;
    changed = true;
  }
  if (t >= end && !(m.stockInHand > 0)) { makeIdle(m); changed = true; }
  return changed;
}

// Moves a miner's stock to the player; returns false when there is nothing to move.
function collect(p, m) {
  if (!(m.stockInHand > 0)) return false;
  if (m.minerType === 1) {
    p.jalnelix = round(p.jalnelix + m.stockInHand);
    m.jalnelixFound = round(m.jalnelixFound + m.stockInHand);
    m.user_product_id.collectsRemaining = Math.max(0, m.user_product_id.collectsRemaining - 1);
    if (m.user_product_id.collectsRemaining === 0) makeIdle(m);
  } else {
    p.gold = round(p.gold + m.stockInHand);
    m.goldFound = round(m.goldFound + m.stockInHand);
    if (now() >= workEnd(m)) makeIdle(m);
  }
  m.stockInHand = 0;
  return true;
}

const locationView = (p, l) => ({
  name: l.sceneName, continent_id: { name: l.continent }, country_id: { name: l.country },
  city_id: { name: l.city }, rank: l.rank, cost: l.cost, goldperturn: l.goldperturn, IsPurchased: p.owned.has(l.rank),
});

// ---- socket events: (socket, player, args) ----
const handlers = {
  'game:GetGameSettings': (s) => s.emit('game:GetGameSettings', { uvo_token_percent: String(seed.uvoTokenPercent), global: seed.settings }),
  'player:getUVOTokenPercent': (s) => s.emit('player:getUVOTokenPercent', { uvo_token_percent: String(seed.uvoTokenPercent) }),
  'server:currentTime': (s) => s.emit('server:currentTime', { currentTime: String(now()) }),
  'game:gameWorld': (s, p) => s.emit('game:gameWorld', { user: { ...money(p), name: { first: p.firstName, last: p.lastName } } }),
  'user:buyerPrice': (s) => s.emit('user:buyerPrice', { buyerPrice: seed.buyers }),
  'miner:minerRank': (s) => s.emit('miner:minerRank', { minerRank: seed.minerRanks }),
  'player:locations': (s, p) => s.emit('player:locations', { locations: seed.locations.map((l) => locationView(p, l)) }),
  'player:hiredMiners': (s, p) => s.emit('player:hiredMiners', minerList(p)),

  'player:enterLocation': (s, p, a) => {
    const l = locationByRank(a.locationRank);
    const r = l ? l.rank : intArg(a.locationRank);
    if (l && !p.owned.has(l.rank) && p.cash >= l.cost) {
      p.cash = round(p.cash - l.cost);
      p.owned.add(l.rank);
      pushMoney(p);
    }
    if (l && p.owned.has(l.rank)) return s.emit('player:enterLocation', { allowEnter: true, locationRank: r });
    s.emit('player:enterLocation', { allowEnter: false, locationRank: Number.isNaN(r) ? null : r });
    fail(s, l ? `Not enough cash to buy ${l.city}` : 'Unknown location');
  },

  'game:sceneStats': (s, p) => s.emit('game:sceneStats', {
    success: true,
    locations: { owned: p.owned.size, total: seed.locations.length },
    miners: { busy: p.miners.filter((m) => !m.isAvailable).length, idle: p.miners.filter((m) => m.isAvailable).length },
  }),

  'city:locations': (s, p, a) => {
    const c = intArg(a.continent), k = intArg(a.cid);
    s.emit('city:locations', {
      locations: seed.locations.filter((l) => l.continentIndex === c && l.countryIndex === k)
        .map((l) => ({ rank: l.rank, name: l.sceneName, city: l.city })),
    });
  },

  'miner:hire': (s, p, a) => {
    const rank = seed.minerRanks.find((r) => r.rank === intArg(a.minerRank));
    const hours = intArg(a.hireDuration);
    if (!rank) return fail(s, 'Unknown miner rank');
    if (!(hours >= 1)) return fail(s, 'Hire at least one hour');
    const cost = rank.cost * hours;
    if (p.cash < cost) return fail(s, 'Not enough cash to hire');
    p.cash = round(p.cash - cost);
    const m = {
      _id: newId(), name: String(a.minerName || '').trim() || 'Miner', rank: rank.rank, minerType: 0, isAvailable: true,
      location: '', minespot: '', continent: '', country: '', city: '', hireDuration: hours, AssignedHours: 0,
      TimeOfStart: 0, LastCollectTime: 0, stockInHand: 0, perTurn: 0, goldFound: 0, jalnelixFound: 0,
      totalHiredDuration: hours, user_product_id: null,
    };
    p.miners.push(m);
    s.emit('miner:hired', { miner: { name: m.name, rank: m.rank } });
    pushMoney(p);
    pushMiners(p);
  },

  'miner:addHours': (s, p, a) => {
    const m = p.miners.find((x) => x._id === a.minerID);
    const hours = intArg(a.hireDuration);
    if (!m) return fail(s, 'Unknown miner');
    if (m.minerType !== 0) return fail(s, 'Contract miners have no hours');
    if (!(hours >= 1)) return fail(s, 'Add at least one hour');
    const cost = seed.minerRanks.find((r) => r.rank === m.rank).cost * hours;
    if (p.cash < cost) return fail(s, 'Not enough cash to hire');
    p.cash = round(p.cash - cost);
    m.hireDuration += hours;
    m.totalHiredDuration += hours;
    pushMoney(p);
    pushMiners(p);
  },

  'miner:assignToMinespot': (s, p, a) => {
    const m = p.miners.find((x) => x._id === a.hiredMinerID);
    const l = locationByRank(a.locationID);
    const spot = intArg(a.mineSpot);
    const hours = m && m.minerType === 1 ? 0 : intArg(a.hoursToAssign);
    let why = null;
    if (!m) why = 'Unknown miner';
    else if (!m.isAvailable) why = 'Miner is already working';
    else if (!l || !p.owned.has(l.rank)) why = 'Location not owned';
    else if (!l.spots.includes(spot)) why = 'Unknown mine spot';
    else if (p.miners.some((x) => !x.isAvailable && x.location === String(l.rank) && x.minespot === String(spot))) why = 'Mine spot is taken';
    else if (m.minerType === 0 && !(hours >= 1 && hours <= m.hireDuration)) why = 'Not enough hours to assign';
    else if (m.minerType === 1 && !(m.user_product_id.collectsRemaining > 0)) why = 'Contract has no collects left';
    if (why) { s.emit('miner:assignToMinespot', { assigned: false }); return fail(s, why); }
    const t = now();
    Object.assign(m, {
      isAvailable: false, location: String(l.rank), minespot: String(spot),
      continent: l.continent, country: l.country, city: l.city,
      AssignedHours: hours, TimeOfStart: t, LastCollectTime: t,
      hireDuration: m.hireDuration - hours,
      perTurn: m.minerType === 1 ? seed.contractPerTurn : l.goldperturn,
    });
    s.emit('miner:assignToMinespot', { assigned: true });
    pushMiners(p);
  },

  'miner:calculate': (s, p) => {
    const t = now();
    let changed = false;
    for (const m of p.miners) changed = accrue(m, t) || changed;
    if (changed) pushMiners(p);
  },

  'miner:collect': (s, p, a) => {
    const m = p.miners.find((x) => x._id === a.hiredMinerID);
    if (!m) return fail(s, 'Unknown miner');
    if (!collect(p, m)) return fail(s, 'Nothing to collect');
    pushMoney(p);
    pushMiners(p);
  },

  'miner:collectAll': (s, p) => {
    let any = false;
    for (const m of p.miners) if (!m.isAvailable) any = collect(p, m) || any;
    s.emit('miner:collectAll', { success: true });
    if (any) { pushMoney(p); pushMiners(p); }
  },

  'miner:cancel': (s, p, a) => {
    const m = p.miners.find((x) => x._id === a.minerId);
    if (!m) return fail(s, 'Unknown miner');
    if (m.isAvailable) return fail(s, 'Miner is not working');
    makeIdle(m);
    pushMiners(p);
  },

  'gold:sell': (s, p, a) => {
    const buyer = seed.buyers.find((b) => b.price_index === intArg(a.BuyerIndex));
    const amount = numArg(a.amount);
    let why = null;
    if (!buyer) why = 'Unknown buyer';
    else if (!(amount > 0)) why = 'Invalid amount';
    else if (amount > p.gold) why = 'Not enough gold';
    if (why) { s.emit('gold:sell', { success: false }); return fail(s, why); }
    p.cash = round(p.cash + buyer.price * amount);
    p.gold = round(p.gold - amount);
    s.emit('gold:sell', { success: true });
    pushMoney(p);
  },

  'jalnelix:sell': (s, p, a) => {
    const amount = numArg(a.amount);
    const why = !(amount > 0) ? 'Invalid amount' : amount > p.jalnelix ? 'Not enough jalnelix' : null;
    if (why) { s.emit('jalnelix:sell', { success: false }); return fail(s, why); }
    p.jalnelix = round(p.jalnelix - amount);
    s.emit('jalnelix:sell', { success: true });
    pushMoney(p);
  },
};

// ---- HTTP ----
function readBody(req) {
  return new Promise((resolve) => {
    const chunks = [];
    req.on('data', (c) => chunks.push(c));
    req.on('end', () => {
      const text = Buffer.concat(chunks).toString('utf8');
      const type = String(req.headers['content-type'] || '');
      try {
        if (type.includes('application/json')) return resolve(JSON.parse(text || '{}'));
        const boundary = /boundary=(?:"([^"]+)"|([^;]+))/.exec(type);
        if (type.includes('multipart/form-data') && boundary) {
          const out = {};
          for (const part of text.split('--' + (boundary[1] || boundary[2]))) {
            const m = /name="([^"]*)"[^\r\n]*\r?\n(?:[^\r\n]+\r?\n)*\r?\n([\s\S]*?)\r?\n$/.exec(part);
            if (m) out[m[1]] = m[2];
          }
          return resolve(out);
        }
        resolve(Object.fromEntries(new URLSearchParams(text)));
      } catch {
        resolve({});
      }
    });
  });
}
function sendJson(res, status, obj) {
  res.writeHead(status, { 'Content-Type': 'application/json' });
  res.end(JSON.stringify(obj));
}

const server = http.createServer(async (req, res) => {
  const url = new URL(req.url, 'http://localhost').pathname.replace(/\/+$/, '');
  if (req.method === 'POST' && url === '/api/1.0/auth/login') {
    const b = await readBody(req);
    const p = [...players.values()].find((x) => x.username === b.username && x.password === b.password);
    if (!p) return sendJson(res, 401, { success: false, message: 'Wrong username or password' });
    return sendJson(res, 200, { success: true, message: 'Login successful', token: makeToken(p) });
  }
  if (req.method === 'POST' && url === '/portal/contracts') {
    const b = await readBody(req);
    const p = players.get(String(b.uid));
    const price = numArg(b.contractPrice), total = intArg(b.totalCollects);
    if (!p) return sendJson(res, 404, { success: false, message: 'Unknown player' });
    if (!b.contractName || !(price >= 0) || !(total >= 1)) {
      return sendJson(res, 400, { success: false, message: 'contractName, contractPrice and totalCollects are required' });
    }
    const m = {
      _id: newId(), name: String(b.name || b.contractName), rank: 1, minerType: 1, isAvailable: true,
      location: '', minespot: '', continent: '', country: '', city: '', hireDuration: 0, AssignedHours: 0,
      TimeOfStart: 0, LastCollectTime: 0, stockInHand: 0, perTurn: 0, goldFound: 0, jalnelixFound: 0, totalHiredDuration: 0,
      user_product_id: { contractName: String(b.contractName), contractPrice: price, totalCollects: total, collectsRemaining: total },
    };
    p.miners.push(m);
    io.to(room(p)).emit('player:onJalnelixMinerPurchased', { success: true, miner: m });
    pushMiners(p);
    return sendJson(res, 200, { success: true });
  }
  sendJson(res, 404, { success: false, message: 'Not found' });
});

// allowEIO3 lets older Socket.IO client libraries connect as well.
io = new Server(server, { allowEIO3: true });
io.on('connection', (socket) => {
  let player = null;
  const payload = (a) => {
    if (typeof a === 'string') { try { a = JSON.parse(a); } catch { a = {}; } }
    return a && typeof a === 'object' ? a : {};
  };
  socket.on('authenticate', (a) => {
    const { player: p, error } = checkToken(payload(a).token);
    if (!p) return socket.emit('unauthorized', { message: error });
    if (player) socket.leave(room(player));
    player = p;
    socket.join(room(p));
    socket.emit('authenticated', {});
  });
  for (const [event, fn] of Object.entries(handlers)) {
    socket.on(event, (a) => { if (player) fn(socket, player, payload(a)); });
  }
});

server.listen(Number(process.env.PORT || 0), '127.0.0.1', () => {
  console.log(`listening on ${server.address().port}`);
});
