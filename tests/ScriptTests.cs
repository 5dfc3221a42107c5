using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The game's own helpers and models, run on the engine stand-in.</summary>
public class ScriptTests
{
    /// <summary>
    /// Builds an unpadded base64url segment: standard base64 with the '=' padding cut off and '+'
    /// and '/' swapped for '-' and '_'. For example, "{}" is 2 bytes, which gives 3 characters
    /// after trimming.
    /// </summary>
    static string Part(string json) { return Convert.ToBase64String(Encoding.ASCII.GetBytes(json)).TrimEnd('=').Replace('+', '-').Replace('/', '_'); }

    /// <summary>
    /// Worked lengths: the 7-byte payload gives 10 characters (4n+2), the 8-byte one gives 11
    /// (4n+3) and the 9-byte one gives 12 (4n), so each padding case must be restored before
    /// decoding.
    /// </summary>
    [Fact]
    public void DecodeJWTRestoresPaddingAndRejectsShortTokens()
    {
        StandIn.Reset();
        LoginManager login = new GameObject("Login").AddComponent<LoginManager>();
        // Segments of length 4n, 4n+2 and 4n+3 once the padding is stripped.
        foreach (string json in new[] { "{\"a\":1}", "{\"ab\":1}", "{\"abc\":1}" })
            Assert.Equal(json, login.decodeJWT(Part("{}") + "." + Part(json) + ".c2ln", LoginManager.tokenPart.payload));
        Assert.Equal("{}", login.decodeJWT(Part("{}") + ".e30.c2ln", LoginManager.tokenPart.header));
        Assert.Equal("sig", login.decodeJWT("e30.e30.c2ln", LoginManager.tokenPart.signature));
        // A segment of length 5 (4n+1) cannot be made valid by padding, so decoding fails with
        // FormatException.
        Assert.Throws<FormatException>(() => login.decodeJWT("e30.abcde.c2ln", LoginManager.tokenPart.payload));
        // A token with no dots has only one segment, so asking for the payload throws
        // IndexOutOfRangeException.
        Assert.Throws<IndexOutOfRangeException>(() => login.decodeJWT("e30", LoginManager.tokenPart.payload));
    }

    [Fact]
    public void UserTokenReadsIdEmailBanAndIssueTime()
    {
        UserToken token = UserToken.CreateFromJSON("{\"uid\":\"p1\",\"data\":{\"email\":\"a@b.c\",\"isBanned\":true},\"iat\":1700000000,\"exp\":1700086400}");
        Assert.Equal("p1", token.id);
        Assert.Equal("a@b.c", token.email);
        Assert.True(token.isBanned);
        Assert.Equal(1700000000, token.iat);
        // The expiry given in the JSON is not carried into the token, so exp stays 0.
        Assert.Equal(0, token.exp);
    }

    [Fact]
    public void PlayerInfoKeepsDefaultsForMissingKeys()
    {
        // The unknown "extra" key is ignored, and keys that are absent keep the field defaults of
        // null and 0.
        PlayerInfo info = PlayerInfo.CreateFromJSON("{\"name\":\"Ada\",\"lives\":3,\"extra\":1}");
        Assert.Equal("Ada", info.name);
        Assert.Equal(3, info.lives);
        Assert.Null(info.email);
        Assert.Equal(0f, info.health);
    }

    [Fact]
    public void UserSettingsAreKeptPerUser()
    {
        StandIn.Reset();
        // Settings are keyed by the logged-in user's id, so the user must be set before Instance
        // is read.
        GlobalConfig.Instance.loggedInUser = new UserToken { id = "u1" };
        // With nothing stored yet, audio is on and volume is 0.75.
        Assert.True(UserSettings.Instance.AudioOn);
        Assert.Equal(0.75f, UserSettings.Instance.Volume);
        UserSettings.Save(new UserSettings { AudioOn = false, Volume = 0.25f });
        Assert.False(UserSettings.Instance.AudioOn);
        Assert.Equal(0.25f, UserSettings.Instance.Volume);

        // A second user does not see the first user's saved settings.
        GlobalConfig.Instance.loggedInUser = new UserToken { id = "u2" };
        Assert.True(UserSettings.Instance.AudioOn);
        // Unreadable stored text for this user falls back to the default volume.
        PlayerPrefs.SetString("Settingu2", "not json");
        Assert.Equal(0.75f, UserSettings.Instance.Volume);
    }

    [Fact]
    public void ErrorPopupShowsItsTextAndOkDestroysIt()
    {
        StandIn.Reset();
        var prefab = StandIn.Asset(new GameObject("Error"));
        Text text = new GameObject("Msg").AddComponent<Text>();
        text.transform.SetParent(prefab.transform);
        UIErrorPopup popupPrefab = prefab.AddComponent<UIErrorPopup>();
        typeof(UIErrorPopup).GetField("msgTxt", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(popupPrefab, text);

        UIErrorPopup popup = UnityEngine.Object.Instantiate(popupPrefab);
        popup.SetError("Not enough game cash");
        Assert.Equal("Not enough game cash", popup.transform.Find("Msg").GetComponent<Text>().text);
        // SetError changed only the clone's Text; the prefab's Text is left untouched.
        Assert.Equal("", text.text);
        popup.Ok();
        // Destruction takes effect at the end of a frame, so a frame is run before the check.
        StandIn.RunFrame(0.02f);
        // After destruction, Unity's bool conversion of the object reads false.
        Assert.False(popup);
    }
}
