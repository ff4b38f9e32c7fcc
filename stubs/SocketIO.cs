// Stand-in for the engine's Socket.IO client component: On and Emit, with the real work done through
// the SocketIOClient package. Received events reach their handlers on the engine loop's thread, from
// the component's Update once the client is connected, never from the socket's thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using SocketIOClient.Transport;
using UnityEngine;

namespace SocketIO
{
    public class SocketIOEvent
    {
        public string name;
        public JSONObject data;

        public SocketIOEvent(string name, JSONObject data)
        {
            this.name = name;
            this.data = data;
        }
    }

    public class SocketIOComponent : MonoBehaviour
    {
        public string url;

        SocketIOClient.SocketIO socket;
        readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
        readonly ConcurrentQueue<SocketIOEvent> received = new ConcurrentQueue<SocketIOEvent>();

        void Start()
        {
            socket = new SocketIOClient.SocketIO(url, new SocketIOClient.SocketIOOptions { Transport = TransportProtocol.WebSocket });
            socket.OnAny((name, response) => received.Enqueue(new SocketIOEvent(name, new JSONObject(response.GetValue(0)))));
            socket.ConnectAsync();
        }

        void Update()
        {
            // An event can come in before the client counts as connected, when it can't yet answer
            if (!socket.Connected) return;
            while (received.TryDequeue(out SocketIOEvent e))
                if (handlers.TryGetValue(e.name, out List<Action<SocketIOEvent>> list))
                    foreach (Action<SocketIOEvent> handler in list) handler(e);
        }

        public void On(string ev, Action<SocketIOEvent> callback)
        {
            if (!handlers.ContainsKey(ev)) handlers[ev] = new List<Action<SocketIOEvent>>();
            handlers[ev].Add(callback);
        }

        /// <summary>Sends while connected; otherwise the message is dropped with a printed line.</summary>
        public void Emit(string ev, string data)
        {
            try { socket.EmitAsync(ev, data).Wait(); }
            catch (Exception e) { print("Dropped " + ev + ", not connected to " + url + ": " + (e.InnerException ?? e).Message); }
        }
    }
}
