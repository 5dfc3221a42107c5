// The host's player: stands in for Unity's player loop, and for the user's clicks and typing.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player
{
    readonly Stopwatch clock = Stopwatch.StartNew();
    double lastFrame;

    /// <summary>Points the game at the game server (GAME_SERVER), registers the scenes and loads the first one.</summary>
    public Player(string gameServer)
    {
        if (GlobalConfig.Instance.mySocket != null) GlobalConfig.Instance.mySocket.Close();
        StandIn.Reset();
        // A new start of the game: the map opens at the world view.
        UIWorld.mainMapCurrentLocation = UIWorld.europeMapCurrentLocation = UIWorld.northAmericaMapCurrentLocation = 1;
        GlobalConfig.Instance.API_URL = gameServer.TrimEnd('/') + "/api/";
        GlobalConfig.Instance.SOCKET_SERVER_URI = gameServer.TrimEnd('/') + "/socket.io/";
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Frame();
    }

    /// <summary>One frame, as long as the real time since the last one (about 60 a second).</summary>
    public void Frame()
    {
        double now = clock.Elapsed.TotalSeconds;
        double wait = lastFrame + 1.0 / 60 - now;
        if (wait > 0) Thread.Sleep(TimeSpan.FromSeconds(wait));
        now = clock.Elapsed.TotalSeconds;
        StandIn.RunFrame((float)Math.Min(now - lastFrame, 0.1));
        lastFrame = now;
    }

    public void Wait(double seconds)
    {
        double end = clock.Elapsed.TotalSeconds + seconds;
        do Frame(); while (clock.Elapsed.TotalSeconds < end);
    }

    /// <summary>Runs frames until the condition holds; false if it did not within the time.</summary>
    public bool Until(Func<bool> condition, double seconds = 10)
    {
        double end = clock.Elapsed.TotalSeconds + seconds;
        while (!condition())
        {
            if (clock.Elapsed.TotalSeconds > end) return false;
            Frame();
        }
        return true;
    }

    /// <summary>
    /// A typed command: click PATH, type PATH TEXT, set PATH VALUE, mouse X Y [click|down|up], key K,
    /// wait SECONDS, show, token JSON (as the hosting page hands it to LoginWithToken), quit.
    /// </summary>
    public string Execute(string line)
    {
        string[] words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return "";
        string rest = line.Trim().Length > words[0].Length ? line.Trim().Substring(words[0].Length).Trim() : "";
        try
        {
            switch (words[0])
            {
                case "show": return Show();
                case "wait": Wait(double.Parse(words[1], CultureInfo.InvariantCulture)); return "";
                case "quit": Application.Quit(); return "";
                case "token": UnityEngine.Object.FindObjectOfType<LoginManager>().LoginWithToken(rest); break;
                case "key": StandIn.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
                case "mouse": Mouse(line.Trim().Split(' ')); return "";
                case "click": Click(Find(words[1])); break;
                case "type": Type(Find(words[1]), words.Length > 2 ? words[2] : ""); break;
                case "set": SetValue(Find(words[1]), words[2]); break;
                default: return "unknown command: " + words[0] + "\n";
            }
        }
        catch (Exception e)
        {
            return e.Message + "\n";
        }
        Frame();
        return "";
    }

    static GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) throw new ArgumentException("nothing visible at " + path);
        return go;
    }

    static void Click(GameObject go)
    {
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle) { if (toggle.interactable) toggle.isOn = !toggle.isOn; return; }
        Button button = go.GetComponent<Button>();
        if (!button) throw new ArgumentException(go.name + " is not a button");
        if (button.interactable && button.enabled) button.onClick.Invoke();
    }

    static void Type(GameObject go, string text)
    {
        InputField field = go.GetComponent<InputField>();
        if (field) field.text = text;
        else go.GetComponent<Text>().text = text;
    }

    static void SetValue(GameObject go, string value)
    {
        Toggle toggle = go.GetComponent<Toggle>();
        if (toggle) toggle.isOn = bool.Parse(value);
        else go.GetComponent<Slider>().value = float.Parse(value, CultureInfo.InvariantCulture);
    }

    void Mouse(string[] words)
    {
        StandIn.MoveMouse(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
        string action = words.Length > 3 ? words[3] : "";
        if (action == "click" || action == "down") StandIn.MouseButton(true);
        Frame();
        if (action == "click" || action == "up") { StandIn.MouseButton(false); Frame(); }
    }

    /// <summary>The active scene and the text of every visible Text, with its path.</summary>
    public static string Show()
    {
        var text = new StringBuilder("scene: " + SceneManager.GetActiveScene().name + "\n");
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>().Where(t => t.enabled && t.text != ""))
            text.Append(Path(t.transform)).Append(": ").Append(t.text.Replace("\n", " | ").Replace("\r", "")).Append('\n');
        return text.ToString();
    }

    public static string Path(Transform t) { return t.parent ? Path(t.parent) + "/" + t.name : t.name; }
}
