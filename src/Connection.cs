using UnityEngine;

/**
* A connection is a route between two planets.
* It has an id of the other planets its connected to
**/
public class Connection {
    public int id; //the id of the other planet
    public string typeOfPlanet; //the type of planet this is connected to
    public float x;//X coordinate on the scene
    public float y;//Y coordinate on the scene

    /*=====================Constructors===================*/
    public Connection(int idOfOther, string typeOfOther, float otherX, float otherY) {
        id = idOfOther;
        typeOfPlanet = typeOfOther;
        x = otherX;
        y = otherY;
    }

    /*=============Converts the connection to JSON form for socket com============= */
    public JSONObject ToJSON() {
        JSONObject jObj = new JSONObject(JSONObject.Type.OBJECT);
        // The id goes out as a string, while Player.toJsonString sends the player's own id as a
        // number, so clients reading both must allow for either form.
        jObj.AddField("id", id.ToString());
        jObj.AddField("type", typeOfPlanet);
        jObj.AddField("x", x);
        jObj.AddField("y", y);
        return jObj;
    }
}
