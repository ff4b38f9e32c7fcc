/*
 * Drives rounds of the game: starting from a lobby, an early read of PlanetView.Instance meeting
 * the view's own Awake, resource ticks, and resolving crises. Most tests fill a lobby with
 * Game.Lobby and call startGame directly instead of going through a phone. They then set the
 * manager's timers or counters and step game time with Game.Steps, so results do not depend on the
 * wall clock.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[Collection("game")]
public class RoundTests
{
    readonly Server server;

    public RoundTests(Server server) => this.server = server;

    [Fact]
    public void StartPlacesThePlanetsOnACircleAndLinksThem()
    {
        SpaceGameManager GM = Game.Lobby(server, 5);
        // Render runs once every 50 steps (1 / 0.02), so one second of steps prints each finished
        // line exactly once into the captured screen.
        string screen = Game.Screen(() => { GM.startGame(); Game.Steps(1); });

        Assert.False(GM.lobbyCanvas.activeSelf);
        Assert.True(GM.gameCanvas.activeSelf);
        for (int i = 0; i < 5; i++)
        {
            Player player = GM.playerList[i];
            Assert.Equal("game", player.state);
            // Example: with 5 players, player 2 sits at angle 2π·2/5 = 144°, so x = 10·cos 144° ≈
            // -8.090 and y ≈ 5.878, compared to three decimal places.
            Assert.Equal(10 * Math.Cos(2 * Math.PI * i / 5), player.x, 3);
            Assert.Equal(10 * Math.Sin(2 * Math.PI * i / 5), player.y, 3);
            Assert.Equal(player.x, player.myPlanet.transform.position.x);
            Assert.InRange(player.connections.Count, 0, GM.planetView.MAX_CONNECTIONS);
            foreach (Connection link in player.connections) Assert.True(GM.findPlayer(link.id).isAlreadyConnectedTo(player.id));
        }
        // Each link is listed on both of its players, so half the summed connection count is the
        // number of lines that should be printed.
        Assert.Equal(GM.playerList.Sum(p => p.connections.Count) / 2, Regex.Matches(screen, @"\[line\]").Count);
    }

    /// <summary>A script whose Awake reads the view before the view's own Awake has run.</summary>
    class ReadsViewInAwake : MonoBehaviour
    {
        void Awake() => _ = PlanetView.Instance;
    }

    [Fact]
    public void AViewReadBeforeItsAwakeStaysTheInstance()
    {
        Engine.Reset();
        PlanetView._instance = null;
        // A prefab runs no Awake on AddComponent, so neither script starts until Instantiate calls
        // Awake on the clones in component order, with ReadsViewInAwake first.
        GameObject screen = Engine.Prefab("screen");
        screen.AddComponent<ReadsViewInAwake>();
        screen.AddComponent<PlanetView>();
        PlanetView view = UnityEngine.Object.Instantiate(screen).GetComponent<PlanetView>();
        Engine.Step();
        Assert.Same(view, UnityEngine.Object.FindObjectOfType<PlanetView>());
    }

    [Fact]
    public void ResourceTicksDealCardsUpToFourAndCrises()
    {
        SpaceGameManager GM = Game.Lobby(server, 2);
        GM.startGame();
        GM.wave = 3;

        // Three resource ticks plus half a second of slack; the assertions expect each of the two
        // players to stop at four cards, eight in the game's list.
        Game.Steps(3 * GM.timeUntilResources + 0.5f);

        Assert.All(GM.playerList, p => Assert.Equal(4, p.resources.Count));
        Assert.Equal(8, GM.resourceList.Count);
        Assert.All(GM.playerList, p => Assert.Equal("food", p.crisis.type));
    }

    [Fact]
    public void ResolvingUsesOneMatchingCardOrKillsThePlayer()
    {
        SpaceGameManager GM = Game.Lobby(server, 2);
        GM.startGame();
        GM.timerNeeds = 1;
        Player fed = GM.playerList[0], starving = GM.playerList[1];
        fed.crisis = new Resource(90, "food", 1, fed);
        starving.crisis = new Resource(91, "fuel", 1, starving);
        // fed starts with three food cards against a food crisis and must end with two. starving
        // holds only food against a fuel crisis, so it must die.
        for (int id = 92; id < 95; id++) fed.resources.Add(new Resource(id, "food", 1, fed));
        starving.resources.Add(new Resource(95, "food", 1, starving));

        // With timerNeeds at 1, 1.1 seconds of game time covers one resolve, after which the wave
        // must read 2.
        Game.Steps(1.1f);

        Assert.Equal(2, GM.wave);
        Assert.Equal("game", fed.state);
        Assert.Equal(2, fed.resources.Count);
        Assert.Equal("dead", starving.state);
    }
}
