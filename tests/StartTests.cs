/*
 * Drives the game end to end through the Game harness: name and password login, token login from
 * the hosting page, loading the game after the socket authenticates, and the error screen for a
 * refused token. Each test waits with Until for asynchronous results and disposes the harness when
 * done.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Logging in, and connecting to the game server.</summary>
public class StartTests
{
    [Fact]
    public void LoginWithNameAndPassword()
    {
        using (var game = new Game(false))
        {
            // A wrong password must give the server's message and re-enable both buttons.
            game.LogIn("wrong");
            game.Until(() => Game.Text("loginResult") != "");
            Assert.Equal("Wrong username or password", Game.Text("loginResult"));
            Assert.True(Game.Find("LoginButton").GetComponent<Button>().interactable);
            Assert.True(Game.Find("QuitButton").GetComponent<Button>().interactable);

            string api = GlobalConfig.Instance.API_URL;
            GlobalConfig.Instance.API_URL = "http://127.0.0.1:1/api/"; // nothing listens there
            game.Run("click LoginButton");
            // The button becomes interactable again once the failed request has finished.
            game.Until(() => Game.Find("LoginButton").GetComponent<Button>().interactable);
            Assert.Equal("Could not reach the server", Game.Text("loginResult"));
            // The real URL is put back so that the next login can reach the server.
            GlobalConfig.Instance.API_URL = api;

            game.Run("type passwordInput goldrush");
            game.Run("click LoginButton");
            // Right after the click the button is disabled, while the request is still in flight.
            Assert.False(Game.Find("LoginButton").GetComponent<Button>().interactable);
            game.Until(() => game.Scene == "ServerConnect");
            // A successful login stores the session token in PlayerPrefs under PG_auth_token.
            Assert.Equal(GlobalConfig.Instance.sessionToken, PlayerPrefs.GetString("PG_auth_token"));
            Assert.Equal("p1", GlobalConfig.Instance.loggedInUser.id);
            Assert.Equal("ada@example.com", GlobalConfig.Instance.loggedInUser.email);
        }
    }

    [Fact]
    public void LoginWithTokenFromHostingPage()
    {
        using (var game = new Game(false))
        {
            // The token is fetched straight from the server's login endpoint, as the hosting page
            // would.
            string token = JSON.Parse(game.Post("/api/1.0/auth/login/", "username=ada&password=goldrush"))["token"];
            Assert.False(Game.Find("TokenLoginModal"));
            // The token command passes the JSON that the hosting page sends, carrying both Token
            // and Key.
            game.Run("token {\"Token\":\"" + token + "\",\"Key\":\"k1\"}");
            game.Until(() => game.Scene == "ServerConnect");
            Assert.Equal("k1", GlobalConfig.Instance.sessionKey);
            Assert.Equal(token, PlayerPrefs.GetString("PG_auth_token"));
            Assert.Equal("p1", GlobalConfig.Instance.loggedInUser.id);
        }
    }

    [Fact]
    public void ConnectAuthenticateAndLoadTheGame()
    {
        // Game() with no argument is already loaded and connected once it is constructed, which
        // the following asserts depend on.
        using (var game = new Game())
        {
            Assert.True(GameManager.Instance.Ready);
            Assert.Equal(1000f, GameManager.Instance.cash);
            Assert.Equal(12.5f, GameManager.Instance.greenGold);
            Assert.Equal("Ada", GameManager.Instance.firstName);
            Assert.Equal(3, GameManager.Instance.Buyers.Count);
            Assert.Equal(3, GameManager.Instance.MinerRanks.Count);
            Assert.Equal(5, GameManager.Instance.GetUVOWorth(100));
            Assert.Equal(2, GlobalConfig.goldInterval);
            Assert.Equal(1, GlobalConfig.timeScale);
            Assert.Equal(3, LocationManager.Instance.locations.Length);
            Assert.True(LocationManager.Instance.GetLocationByRank(1).purchased);
            // Miner names are sorted first, so the order of the dictionary does not matter.
            Assert.Equal(new[] { "Carl", "Jack" }, System.Linq.Enumerable.OrderBy(System.Linq.Enumerable.Select(MinerManager.Instance.miners.Values, m => m.name), n => n));
            Assert.True(GameManager.Instance.Authenticated);

            // Stopping the server must clear Authenticated without any input from the player.
            game.StopServer();
            game.Until(() => !GameManager.Instance.Authenticated);
        }
    }

    [Fact]
    public void RefusedTokenShowsTheServersMessage()
    {
        using (var game = new Game(false))
        {
            string token = JSON.Parse(game.Post("/api/1.0/auth/login/", "username=ada&password=goldrush"))["token"];
            // Header and payload are kept, and only the signature segment after the last dot is
            // replaced.
            game.Run("token {\"Token\":\"" + token.Substring(0, token.LastIndexOf('.')) + ".forged\",\"Key\":\"k1\"}");
            game.Until(() => game.Scene == "ServerConnectionError");
            Assert.Equal(SocketInitiator.authenticationErrorMessage, Game.Text("Canvas/Message"));
            Assert.Contains("signature", Game.Text("Canvas/Message"));
            // TryAgain goes back to ServerConnect at once, and with the same token it fails again.
            game.Run("click TryAgain");
            Assert.Equal("ServerConnect", game.Scene);
            game.Until(() => game.Scene == "ServerConnectionError");
            // BackToLogin leaves the error screen for MainMenu.
            game.Run("click BackToLogin");
            Assert.Equal("MainMenu", game.Scene);
        }
    }
}
