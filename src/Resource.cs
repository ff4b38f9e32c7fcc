/*
 * Holds a card with an id, a type and a level, plus the players who held it in the order they were
 * added; ToJSON sends only the id, type and level.
 */
using System.Collections.Generic;
using UnityEngine;

public class Resource {
    public int id;
    public string type = "food";//food, fuel, medicine
    public int amount = 1; //Level of the resource (4 biggest)
    public List<Player> previousOwners = new List<Player>();
	
	public Resource(int uniqueID, string resourceType, int cardLevel, Player creator) {
        id = uniqueID;
        type = resourceType;
        amount = cardLevel;
        previousOwners.Add(creator);
    }

    /// <summary>
    /// Unlike the four-argument constructor, this one leaves previousOwners empty.
    /// </summary>
    public Resource(int uniqueID, string resourceType, int cardLevel)
    {
        id = uniqueID;
        type = resourceType;
        amount = cardLevel;
    }

    public void addOwner(Player owner) {
        previousOwners.Add(owner);
    }

    /*Converts the SpaceGameManager resource to JSON form for Socket Com*/
    public JSONObject ToJSON() {
        JSONObject jObj = new JSONObject(JSONObject.Type.OBJECT);
        jObj.AddField("id", id);
        jObj.AddField("type", type);
        // The level goes out under the key count, not amount.
        jObj.AddField("count", amount);

        return jObj;
    }
}
