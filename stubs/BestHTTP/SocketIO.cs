// Replacement for the BestHTTP asset, NOT the real BestHTTP. Only what the game's scripts use.
//
// SocketManager/Socket on top of SocketIOClient (socket.io 4). Handlers run on the main thread
// (see BestHTTPUpdater); "connect" and "disconnect" fire when the connection opens/closes.
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using BestHTTP.SocketIO.Events;
using UnityEngine;
using IOClient = SocketIOClient.SocketIO;
using IOOptions = SocketIOClient.SocketIOOptions;

namespace BestHTTP.SocketIO.Events
{
    /// <summary>For a received event, args[i].ToString() is the raw JSON text of data argument i.</summary>
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO
{
    public sealed class SocketManager
    {
        private readonly Uri serverUri;
        private readonly string path;
        private readonly object gate = new object();
        private IOClient client;      // null while closed
        private int generation;       // bumped by Open/Close; stale replies are dropped
        private Task sendChain = Task.CompletedTask; // connect, then emits in call order

        /// <summary>uri like http://host:3005/socket.io/ ; connects at once.</summary>
        public SocketManager(Uri uri)
        {
            if (uri == null) throw new ArgumentNullException(nameof(uri));
            serverUri = new Uri(uri.GetLeftPart(UriPartial.Authority));
            string p = uri.AbsolutePath.TrimEnd('/');
            path = p.Length == 0 ? "/socket.io" : p;
            Socket = new Socket(this);
            Open();
        }

        public Socket Socket { get; }

        /// <summary>Connects, unless already open. Call from the main thread.</summary>
        public void Open()
        {
            BestHTTPUpdater.EnsureCreated();
            lock (gate)
            {
                if (client != null) return;
                int gen = ++generation;
                var io = new IOClient(serverUri, new IOOptions { Path = path });
                client = io;
                io.OnConnected += (s, e) => Post(gen, () => Socket.Dispatch("connect", new Packet("[\"connect\"]"), new object[0]));
                io.OnDisconnected += (s, reason) => Post(gen, () => Socket.Dispatch("disconnect", new Packet("[\"disconnect\"]"), new object[0]));
                io.OnAny((eventName, ctx) =>
                {
                    string raw = ctx.RawText;
                    // Unlike BestHTTP, which decodes each data argument with its JSON encoder into
                    // objects such as dictionaries, lists and numbers, this stub hands handlers
                    // the raw JSON text of each argument as a string, so callers must parse it
                    // themselves.
                    object[] args = DataArguments(raw);
                    Post(gen, () => Socket.Dispatch(eventName, new Packet(raw), args));
                    return Task.CompletedTask;
                });
                sendChain = ConnectAsync(io, gen);
            }
        }

        /// <summary>Disconnects; no callbacks of this connection run after this.</summary>
        public void Close()
        {
            IOClient io;
            lock (gate)
            {
                io = client;
                if (io == null) return;
                client = null;
                generation++;
                sendChain = Task.CompletedTask;
            }
            Task.Run(async () =>
            {
                try { await io.DisconnectAsync().ConfigureAwait(false); } catch (Exception) { }
                io.Dispose();
            });
        }

        internal void Send(string eventName, object[] args)
        {
            lock (gate)
            {
                if (client == null)
                {
                    Debug.LogError("SocketManager: Emit(\"" + eventName + "\") while closed; dropped.");
                    return;
                }
                IOClient io = client;
                int gen = generation;
                sendChain = sendChain
                    .ContinueWith(_ => EmitAsync(io, gen, eventName, args), TaskScheduler.Default)
                    .Unwrap();
            }
        }

        private async Task ConnectAsync(IOClient io, int gen)
        {
            try { await io.ConnectAsync().ConfigureAwait(false); }
            catch (Exception e)
            {
                string text = "SocketManager: cannot connect to " + serverUri + " (path " + path + "): " + e.Message;
                Post(gen, () => Debug.LogError(text));
            }
        }

        private async Task EmitAsync(IOClient io, int gen, string eventName, object[] args)
        {
            try
            {
                if (args == null || args.Length == 0) await io.EmitAsync(eventName).ConfigureAwait(false);
                else await io.EmitAsync(eventName, args).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                string text = "SocketManager: Emit(\"" + eventName + "\") failed: " + e.Message;
                Post(gen, () => Debug.LogError(text));
            }
        }

        private void Post(int gen, Action action)
        {
            BestHTTPUpdater.Enqueue(() =>
            {
                lock (gate) { if (gen != generation) return; }
                action();
            });
        }

        /// <summary>raw is ["event", data0, data1, ...]; returns each data item as raw JSON text.</summary>
        private static object[] DataArguments(string raw)
        {
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(raw))
                {
                    var items = new List<object>();
                    int i = 0;
                    foreach (JsonElement item in doc.RootElement.EnumerateArray())
                        if (i++ > 0) items.Add(item.GetRawText());
                    return items.ToArray();
                }
            }
            catch (Exception) { return new object[0]; }
        }
    }

    public sealed class Socket
    {
        private readonly SocketManager manager;
        private readonly Dictionary<string, List<SocketIOCallback>> handlers = new Dictionary<string, List<SocketIOCallback>>();

        internal Socket(SocketManager manager) { this.manager = manager; }

        /// <summary>Adds a handler; every On call adds one more (none replaces another).</summary>
        public Socket On(string eventName, SocketIOCallback callback)
        {
            BestHTTPUpdater.EnsureCreated();
            lock (handlers)
            {
                if (!handlers.TryGetValue(eventName, out List<SocketIOCallback> list))
                    handlers[eventName] = list = new List<SocketIOCallback>();
                list.Add(callback);
            }
            return this;
        }

        /// <summary>Removes that handler from the event.</summary>
        public void Off(string eventName, SocketIOCallback callback)
        {
            lock (handlers)
                if (handlers.TryGetValue(eventName, out List<SocketIOCallback> list)) list.Remove(callback);
        }

        /// <summary>Sends the event with its arguments (objects/dictionaries as JSON); no args sends none.</summary>
        public Socket Emit(string eventName, params object[] args)
        {
            BestHTTPUpdater.EnsureCreated();
            manager.Send(eventName, args);
            return this;
        }

        internal void Dispatch(string eventName, Packet packet, object[] args)
        {
            SocketIOCallback[] snapshot;
            lock (handlers)
            {
                if (!handlers.TryGetValue(eventName, out List<SocketIOCallback> list)) return;
                snapshot = list.ToArray();
            }
            foreach (SocketIOCallback handler in snapshot)
            {
                try { handler?.Invoke(this, packet, args); }
                catch (Exception e) { Debug.LogError(e); }
            }
        }
    }

    /// <summary>
    /// Unlike BestHTTP's Packet, which exposes parsed parts of the packet such as its namespace and
    /// payload, this stub keeps only the text and gives it back through ToString.
    /// </summary>
    public sealed class Packet
    {
        private readonly string text;
        internal Packet(string text) { this.text = text; }

        /// <summary>The received packet as JSON text: ["event", data...].</summary>
        public override string ToString() => text;
    }
}
