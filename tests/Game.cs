/*
 * Starts a Node stub server on a free port for each test and builds the Player against it, logging
 * in unless told not to. Tests drive the game through Run and Until, which fail the test on a
 * non-empty reply or a timeout. Find, Text and Field read scene objects and private state, and
 * Post sends requests straight to the server. Dispose closes the global socket, resets StandIn and
 * stops the server, so the next Game starts from the stub's seed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A game server stand-in of its own (a free port) and the host's player on it, started at MainMenu;
/// logged in and on the Map unless asked not to be.
/// </summary>
public sealed class Game : IDisposable
{
    readonly Process server;
    public readonly string Url;
    public readonly Player Player;

    public Game(bool logIn = true)
    {
        string root = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "Game.sln"))) root = Path.GetDirectoryName(root);
        var start = new ProcessStartInfo("node", Path.Combine(root, "stubs", "server", "server.js")) { RedirectStandardOutput = true };
        // PORT 0 lets the server pick a free port. Its first output line ends with that port,
        // taken as the last space-separated word.
        start.Environment["PORT"] = "0";
        server = Process.Start(start);
        Url = "http://127.0.0.1:" + server.StandardOutput.ReadLine().Split(' ').Last();
        Player = new Player(Url);
        if (logIn) LogIn();
    }

    public void LogIn(string password = "goldrush")
    {
        Run("type usernameInput ada");
        Run("type passwordInput " + password);
        Run("click LoginButton");
        // Only the default password waits for the Map scene, for up to 20 seconds; any other
        // password returns right after the click.
        if (password == "goldrush") Until(() => Scene == "Map", 20);
    }

    public string Scene { get { return SceneManager.GetActiveScene().name; } }
    /// <summary>
    /// Any reply other than an empty one from Player.Execute fails the test, with the reply shown.
    /// </summary>
    public void Run(string command) { Assert.Equal("", Player.Execute(command)); }
    public void Until(Func<bool> condition, double seconds = 10) { Assert.True(Player.Until(condition, seconds), "timed out"); }
    public static GameObject Find(string path) { return GameObject.Find(path); }
    /// <summary>The text of a label or an input field.</summary>
    public static string Text(string path)
    {
        GameObject go = Find(path);
        // Uses a Text component when the object has one and otherwise its InputField, so the path
        // must hold one of the two.
        return go.GetComponent<Text>() ? go.GetComponent<Text>().text : go.GetComponent<InputField>().text;
    }
    public static object Field(object target, string name)
    {
        // Walks base types with DeclaredOnly so private fields declared on a base class are found
        // too; a name found nowhere throws ArgumentException.
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f != null) return f.GetValue(target);
        }
        throw new ArgumentException(name);
    }

    public string Post(string path, string form)
    {
        // Sends the form url-encoded and blocks until the reply body is read as text.
        using (var http = new HttpClient())
            return http.PostAsync(Url + path, new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;
    }

    public void StopServer() { server.Kill(); server.WaitForExit(); }

    public void Dispose()
    {
        // Closes the socket first, then resets StandIn, then stops the server unless a test
        // already did so through StopServer.
        if (GlobalConfig.Instance.mySocket != null) GlobalConfig.Instance.mySocket.Close();
        StandIn.Reset();
        if (!server.HasExited) StopServer();
    }
}
