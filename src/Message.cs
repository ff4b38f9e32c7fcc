/*
 * Holds one log entry, an emotion label and its text, and turns them into a JSON object with the
 * fields emotion and text.
 */
using UnityEngine;

public class Message {
    public string emotion;
    public string text;
    //==============CONSTRUCTORS===================

    public Message(string emotionalFace, string message) {
        emotion = emotionalFace;
        text = message;
    }

    public JSONObject ToJSON() {
        JSONObject jobj = new JSONObject(JSONObject.Type.OBJECT);
        jobj.AddField("emotion",emotion);
        jobj.AddField("text",text);
        return jobj;
    }
}
