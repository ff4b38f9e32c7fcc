using UnityEngine;
using SocketIO;

/// <summary>
/// Joins the phones to the game: passes their "join", "name" and "ship" messages to the
/// SpaceGameManager and sends each player's state back to their phone.
/// </summary>
public class SocketTest : MonoBehaviour
{
    public SocketIOComponent socket;
    public SpaceGameManager GM;

    // Use this for initialization
    void Start()
    {
        //A phone scanned in; a phone that joins again stays one player
        socket.On("join", (SocketIOEvent e) =>
        {
            int id = (int)e.data["id"].n;
            if (!GM.playerInGame(id))
            {
                GM.addNewPlayer(id);
            }
        });

        socket.On("name", (SocketIOEvent e) =>
        {
            GM.changePlayerName(e.data["name"].str, (int)e.data["id"].n);
        });

        socket.On("ship", (SocketIOEvent e) =>
        {
            GM.spawnShip((int)e.data["id"].n, e.data["planet"].str, (int)e.data["resource"].n);
        });
    }

    //Sends the player's JSON text to their phone, which decodes it
    public void sendPlayerInfo(string playerJson)
    {
        socket.Emit("playerInfo", playerJson);
    }
}
