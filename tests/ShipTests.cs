/*
 * Follows ships from a phone's ship message or a direct spawnShip call through to arrival or a
 * crash. Deal gives a player a food card in both its hand and the game's resource list, then sends
 * the updated playerInfo, which is the state a phone holds before launching. Flights advance with
 * Game.Steps in game time. Game.Until is used only where a message must cross the network.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("game")]
public class ShipTests
{
    readonly Server server;

    public ShipTests(Server server) => this.server = server;

    static Resource Deal(SpaceGameManager GM, Player player, int id)
    {
        Resource card = new Resource(id, "food", 1, player);
        player.resources.Add(card);
        GM.resourceList.Add(card);
        GM.socketTest.sendPlayerInfo(player.toJsonString());
        return card;
    }

    [Fact]
    public void APhoneLaunchesAShipOnlyWithACardItHoldsToAKnownPlanet()
    {
        SpaceGameManager GM = Game.Load(server);
        Phone phone = new Phone(server.Url);
        Player owner = GM.findPlayer(phone.Join().GetProperty("id").GetInt32());
        GM.addNewPlayer(1000);
        Player target = GM.findPlayer(1000);
        Resource card = Deal(GM, owner, 500);
        phone.Send("ship", new { planet = target.planetType, resource = 500 });
        // In the lobby, before startGame, a ship message must leave the card with its owner; Until
        // returns false after one second of stepping.
        Assert.False(Game.Until(() => !owner.resources.Contains(card), 1));

        GM.startGame();
        GM.timerResoures = 100;
        // An unknown planet name and a card id the owner does not hold must each spawn no ship.
        phone.Send("ship", new { planet = "no-planet", resource = 500 });
        phone.Send("ship", new { planet = target.planetType, resource = 501 });
        Assert.False(Game.Until(() => Object.FindObjectOfType<shipController>() != null, 1));

        // Clears earlier playerInfo messages so that Next returns the answer to this launch.
        while (phone.infos.TryDequeue(out _)) { }
        // Clones take their fields from the template, so the launched ship moves at 2 units per
        // second. That makes it 2 units closer after 50 steps, compared to one decimal place.
        GM.spaceShipTemplate.GetComponent<shipController>().moveSpeed = 2;
        phone.Send("ship", new { planet = target.planetType, resource = 500 });
        Assert.Empty(phone.Next().GetProperty("resources").EnumerateArray());
        shipController ship = Object.FindObjectOfType<shipController>();
        float distance = Vector3.Distance(ship.transform.position, ship.destination);
        Game.Steps(1);
        Assert.Equal(distance - 2, Vector3.Distance(ship.transform.position, ship.destination), 1);
    }

    [Fact]
    public void AShipArrivesWithItsCardAndTellsEachOwner()
    {
        SpaceGameManager GM = Game.Load(server);
        Phone phone = new Phone(server.Url);
        Player target = GM.findPlayer(phone.Join().GetProperty("id").GetInt32());
        GM.addNewPlayer(1000);
        Player sender = GM.findPlayer(1000);
        GM.startGame();
        GM.timerResoures = 100;
        Resource card = Deal(GM, sender, 500);

        GM.spawnShip(sender.id, target.planetType, 500);
        // Steps(21) covers the flight in game time. Until then waits on the network until the
        // phone's playerInfo lists card 500, so the target holds the card before it sends it back.
        Game.Steps(21);
        Assert.True(Game.Until(() => phone.infos.Any(i => i.GetProperty("resources").EnumerateArray().Any(r => r.GetProperty("id").GetInt32() == 500))));
        GM.spawnShip(target.id, sender.planetType, 500);
        Game.Steps(21);

        Assert.Contains(card, sender.resources);
        // The sender is told twice: once when its own ship arrives and once when the returned ship
        // reaches its planet. The target is told only about its own ship.
        Assert.Equal(2, sender.playerLog.Count(m => m.text.EndsWith("has arrived!")));
        Assert.EndsWith("to 1000 has arrived!", target.playerLog.Single().text);
        Assert.Null(Object.FindObjectOfType<shipController>());
    }

    [Fact]
    public void ShipsThatTouchCrashAndTellTheirSenders()
    {
        SpaceGameManager GM = Game.Lobby(server, 2);
        GM.startGame();
        Player one = GM.playerList[0], two = GM.playerList[1];
        Resource first = Deal(GM, one, 500), second = Deal(GM, two, 501);

        GM.spawnShip(one.id, two.planetType, 500);
        GM.spawnShip(two.id, one.planetType, 501);
        // The ships fly between the same two planets in opposite directions. Both carry the
        // template's Rigidbody, so the stub's 1-unit contact test sees them meet before either
        // arrives.
        Game.Steps(12);

        // A crashed ship's card leaves the game's resource list.
        Assert.DoesNotContain(first, GM.resourceList);
        Assert.DoesNotContain(second, GM.resourceList);
        Assert.EndsWith("to 2 has crashed!", one.playerLog.Single().text);
        Assert.EndsWith("to 1 has crashed!", two.playerLog.Single().text);
        Assert.Null(Object.FindObjectOfType<shipController>());
    }
}
