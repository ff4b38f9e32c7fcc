using System.Text.Json;
using Xunit;

[Collection("game")]
public class LobbyTests
{
    readonly Server server;

    public LobbyTests(Server server) => this.server = server;

    [Fact]
    public void APhoneJoinsTheLobbyOnce()
    {
        SpaceGameManager GM = Game.Load(server);
        Phone phone = new Phone(server.Url);

        JsonElement info = phone.Join();
        int id = info.GetProperty("id").GetInt32();
        Assert.Equal("lobby", info.GetProperty("state").GetString());
        Assert.Equal(GM.findPlayer(id).planetType, info.GetProperty("planet").GetProperty("type").GetString());
        // Before any rename, the lobby list shows the player's id where the name goes, numbered
        // from 1, one player per line.
        Assert.Equal("1. " + id + "\n", GM.connectedPlayers.text);

        phone.Send("join");
        // The result of Until is ignored: it steps for up to one second so that a second join has
        // time to arrive before the list is checked for a single player.
        Game.Until(() => GM.playerList.Count > 1, 1);
        Assert.Single(GM.playerList);
    }

    [Fact]
    public void RenamingReachesThePhoneAndTheLobbyList()
    {
        SpaceGameManager GM = Game.Load(server);
        Phone phone = new Phone(server.Url);
        phone.Join();

        phone.Send("name", new { name = "Alice" });
        Assert.Equal("Alice", phone.Next().GetProperty("name").GetString());
        Assert.Equal("1. Alice\n", GM.connectedPlayers.text);
    }

    [Fact]
    public void EachPlayerGetsThePlanetOfItsType()
    {
        SpaceGameManager GM = Game.Lobby(server, 10);

        foreach (Player player in GM.playerList) Assert.Equal(player.planetType, player.myPlanet.name);
        // GameScene.Load adds one template per shape and color pair, and the count must not change
        // with ten players in the lobby.
        Assert.Equal(30, GM.planets.Count);
    }

    [Fact]
    public void PlayerJsonHasTheShapeThePhonesDecode()
    {
        Player player = new Player("Al \"A\"", 3, "red-circle");
        player.x = 1.5f;
        player.connections.Add(new Connection(7, "gray-ellipse", 0, -10));
        player.resources.Add(new Resource(9, "food", 2, player));
        player.playerLog.Add(new Message("happy", "hi"));

        Assert.Equal("{\"id\":3,\"name\":\"Al \\u0022A\\u0022\",\"planet\":{\"id\":3,\"x\":1.5,\"y\":0,\"type\":\"red-circle\"}," +
            "\"connections\":[{\"id\":\"7\",\"type\":\"gray-ellipse\",\"x\":0,\"y\":-10}],\"messages\":[{\"emotion\":\"happy\",\"text\":\"hi\"}]," +
            "\"crisis\":{\"id\":0,\"type\":\"crisis\",\"count\":1},\"resources\":[{\"id\":9,\"type\":\"food\",\"count\":2}],\"state\":\"lobby\"}",
            player.toJsonString());
    }
}
