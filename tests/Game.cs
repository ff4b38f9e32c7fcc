using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Xunit;

/// <summary>The server stand-in on a free port, shared by the tests, which run one at a time.</summary>
public sealed class Server : IDisposable
{
    public readonly string Url;
    readonly Process node;

    public Server()
    {
        string script = Path.Combine(AppContext.BaseDirectory, "../../../../stubs/server/server.js");
        ProcessStartInfo start = new ProcessStartInfo("node", script) { RedirectStandardOutput = true };
        start.Environment["PORT"] = "0";
        // The tests block pool threads while they wait on sockets; more threads keep the socket
        // client's own work from queuing behind them.
        ThreadPool.SetMinThreads(16, 16);
        node = Process.Start(start);
        Url = "http://" + node.StandardOutput.ReadLine().Split(' ')[2];
    }

    public void Dispose() => node.Kill();
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<Server> { }

/// <summary>A phone as the server sees one: it sends messages and keeps each playerInfo it gets.</summary>
public sealed class Phone
{
    public readonly ConcurrentQueue<JsonElement> infos = new ConcurrentQueue<JsonElement>();
    readonly SocketIOClient.SocketIO socket;

    public Phone(string url)
    {
        socket = new SocketIOClient.SocketIO(url, new SocketIOClient.SocketIOOptions { Transport = SocketIOClient.Transport.TransportProtocol.WebSocket });
        socket.On("playerInfo", r => infos.Enqueue(JsonDocument.Parse(r.GetValue<string>()).RootElement));
        socket.ConnectAsync().Wait();
        // The connect task can end before the client counts as connected, and sends before then are lost
        Assert.True(SpinWait.SpinUntil(() => socket.Connected, 5000), "phone not connected");
    }

    public void Send(string ev, params object[] data) => socket.EmitAsync(ev, data).Wait();

    /// <summary>Sends join until the game answers, since the game may still be connecting.</summary>
    public JsonElement Join()
    {
        for (int tries = 0; tries < 50; tries++)
        {
            Send("join");
            if (Game.Until(() => !infos.IsEmpty, 0.2f)) return Next();
        }
        throw new TimeoutException("no playerInfo");
    }

    public JsonElement Next()
    {
        Assert.True(Game.Until(() => !infos.IsEmpty), "no playerInfo");
        infos.TryDequeue(out JsonElement info);
        return info;
    }
}

public static class Game
{
    /// <summary>Loads the scene as the example does and runs Start.</summary>
    public static SpaceGameManager Load(Server server)
    {
        Engine.Reset();
        PlanetView._instance = null;
        SpaceGameManager GM = GameScene.Load(server.Url);
        Engine.Step();
        return GM;
    }

    /// <summary>Loads the scene with these players in the lobby, joined as addNewPlayer joins them.</summary>
    public static SpaceGameManager Lobby(Server server, int players)
    {
        SpaceGameManager GM = Load(server);
        for (int id = 1; id <= players; id++) GM.addNewPlayer(id);
        return GM;
    }

    /// <summary>What the big screen printed while the game played.</summary>
    public static string Screen(Action play)
    {
        TextWriter console = Console.Out;
        StringWriter screen = new StringWriter();
        Console.SetOut(screen);
        try { play(); }
        finally { Console.SetOut(console); }
        return screen.ToString();
    }

    /// <summary>Steps the loop for this long in game time.</summary>
    public static void Steps(float seconds)
    {
        for (int i = 0; i < seconds / Time.deltaTime; i++) Engine.Step();
    }

    /// <summary>Steps the loop in real time, waiting on the network, until the condition holds.</summary>
    public static bool Until(Func<bool> condition, float seconds = 5)
    {
        for (int i = 0; i < seconds / Time.deltaTime; i++)
        {
            Engine.Step();
            Thread.Sleep(20);
            if (condition()) return true;
        }
        return false;
    }
}
