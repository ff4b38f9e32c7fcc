using System.Collections.Generic;
using UnityEngine;
using SocketIO;

public class Player {
    public GameObject myPlanet;
    public int id;
    public string name = "holder";
    public float x;
    public float y;
    public string planetType;
    public List<Connection> connections = new List<Connection>();
    public List<Resource> resources = new List<Resource>();
    public List<Message> playerLog = new List<Message>();
    /// <summary>
    /// Holds one crisis at a time; assignCrises replaces it rather than adding to it.
    /// </summary>
    public Resource crisis;
    /// <summary>
    /// States set in the shown code are "lobby", "game" and "dead".
    /// </summary>
    public string state;

    //=============== Constructor for when a player joins=======
    public Player() {

    }
    public Player(string playerName, int ID, string type) {

        name = playerName;
        id = ID;
        planetType = type;
        state = "lobby";
        // Placeholder crisis with id 0 and amount 1, kept until assignCrises replaces it.
        crisis = new Resource(0, "crisis", 1);
    }
    //Initializer for when its through clicking the button
    public Player(string playerName, int ID, string type, GameObject planet) {
        name = playerName;
        id = ID;
        planetType = type;
        myPlanet = planet;
        state = "lobby";
        crisis = new Resource(0, "crisis", 1);
    }

    //Dedicated toString to convert all the data to JSON
    //The client interface will handle decoding it
    public string toJsonString() {
        JSONObject jObj = new JSONObject(JSONObject.Type.OBJECT);
        //Adding player name, ID, planet, and connections
        jObj.AddField("id", id);
        jObj.AddField("name", name);
        JSONObject myPlanetJson = new JSONObject(JSONObject.Type.ARRAY);
        // The planet object is attached before its fields are added; the later fields still appear
        // because jObj holds the same object.
        jObj.AddField("planet", myPlanetJson);
        myPlanetJson.AddField("id", id);
        myPlanetJson.AddField("x", x);
        myPlanetJson.AddField("y", y);
        myPlanetJson.AddField("type", planetType);
        JSONObject connectionsJson = new JSONObject(JSONObject.Type.ARRAY);
        jObj.AddField("connections", connectionsJson);
        foreach (Connection connection in connections) {
            connectionsJson.Add(connection.ToJSON());
        }

        //Adding messages player  has recieved
        JSONObject messagesJson = new JSONObject(JSONObject.Type.ARRAY);
        jObj.AddField("messages", messagesJson);
        foreach(Message letter in playerLog) {
            messagesJson.Add(letter.ToJSON());
        }

        //Adding player crisis
        jObj.AddField("crisis",crisis.ToJSON());

        //Adding player resources
        JSONObject resourcesJson = new JSONObject(JSONObject.Type.ARRAY);
        jObj.AddField("resources", resourcesJson);
        foreach (Resource res in resources) {
            resourcesJson.Add(res.ToJSON());
        }

        //Adding player state
        jObj.AddField("state", state);

        // Print(false) gives compact output on one line for the socket message.
        return jObj.Print(false);
    }

    /**True if this player has the player with the id already connected to them**/
    public bool isAlreadyConnectedTo(int otherID) {
        // True when any connection has that id; an empty list gives false.
        bool isConnected = false;
        foreach (Connection con in connections) {
            if (con.id.Equals(otherID)) {
                isConnected = true;
            }
        }
        return isConnected;
    }
}
