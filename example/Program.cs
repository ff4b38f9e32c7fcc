// Does the engine's part of loading the game's scene, which is not in this repository: makes the
// scene's objects, sets their inspector fields, and runs the engine loop in real time.
// SERVER is the server's address (default http://localhost:3000); Enter stands for the lobby's Start button.
using System;
using System.Reflection;
using System.Threading;
using SocketIO;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene
{
    public static SpaceGameManager Load(string server)
    {
        GameObject manager = new GameObject("GameManager");
        SpaceGameManager GM = manager.AddComponent<SpaceGameManager>();
        PlanetView planetView = manager.AddComponent<PlanetView>();
        SocketTest socketTest = manager.AddComponent<SocketTest>();
        SocketIOComponent socket = manager.AddComponent<SocketIOComponent>();
        socket.url = server + "/game";
        socketTest.socket = socket;
        socketTest.GM = GM;
        GM.socketTest = socketTest;
        GM.planetView = planetView;
        planetView.GM = GM;
        planetView.MAX_CONNECTIONS = 2;
        planetView.lineRenderer = Engine.Prefab("line");
        planetView.lineRenderer.AddComponent<LineRenderer>();

        GM.lobbyCanvas = new GameObject("lobby");
        GM.connectedPlayers = GM.lobbyCanvas.AddComponent<Text>();
        GM.gameCanvas = new GameObject("game");
        GM.countDownTimer = GM.gameCanvas.AddComponent<Text>();
        GM.gameCanvas.SetActive(false);

        // A blank template for each planet type, in the order that SpaceGameManager.Start lists the types
        foreach (string shape in GM.planetShapes)
            foreach (string color in GM.planetColors)
                GM.planets.Add(Engine.Prefab(color + "-" + shape));

        GM.spaceShipTemplate = Engine.Prefab("ship");
        shipController ship = GM.spaceShipTemplate.AddComponent<shipController>();
        ship.moveSpeed = 1f;
        ship.tolerance = 0.5f;
        GM.spaceShipTemplate.AddComponent<Rigidbody>();
        typeof(shipController).GetField("explosion", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(ship, Engine.Prefab("explosion"));
        return GM;
    }

    static void Main()
    {
        SpaceGameManager GM = Load(Environment.GetEnvironmentVariable("SERVER") ?? "http://localhost:3000");
        new Thread(() =>
        {
            // The Start button is on the lobby canvas, so it can be pressed only in the lobby
            while (Console.ReadLine() != null)
                Engine.Post(() => { if (GM.lobbyCanvas.activeSelf) GM.startGame(); });
        }) { IsBackground = true }.Start();
        Engine.Run();
    }
}
