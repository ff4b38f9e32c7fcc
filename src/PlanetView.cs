/*
 * Randomly links every player in the manager's list to other players until it has MAX_CONNECTIONS
 * links or no partner is left, then draws each link with an instantiated line renderer.
 * findAvailableConnections offers only players below the cap that are neither the current player
 * nor already linked to it, and each chosen link is stored on both players. Players already
 * processed go into renderedIDList, so when a later player is reached, its link back to an earlier
 * one is skipped and each pair gets one line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlanetView : Singleton<PlanetView>
{
    public SpaceGameManager GM;
    public GameObject lineRenderer;
    public int MAX_CONNECTIONS;

    public void CreateConnections()
    {
        // IDs of players whose lines are already drawn; a link whose other end is listed was drawn
        // from that end.
        List<int> renderedIDList = new List<int>();
        foreach (Player curPlayer in GM.playerList)
        {
            List<Connection> availableConnections = findAvailableConnections(curPlayer);
            while (curPlayer.connections.Count < MAX_CONNECTIONS && availableConnections.Count > 0)
            {
                Connection newConnection = availableConnections[UnityEngine.Random.Range(0, availableConnections.Count)];
                curPlayer.connections.Add(newConnection);

                // Mirror entry so the partner's own connection count includes this link and the
                // cap applies to it too.
                GM.findPlayer(newConnection.id).connections.Add(new Connection(curPlayer.id, curPlayer.planetType, curPlayer.x, curPlayer.y));

                // Rebuilt after each pick because the partner may now be at MAX_CONNECTIONS and
                // the new link must be excluded.
                availableConnections = findAvailableConnections(curPlayer);
            }

            foreach (Connection curConnection in curPlayer.connections)
            {
                if (!isPairAlreadyDrawn(curConnection.id, renderedIDList))
                {
                    GameObject newLine = Instantiate(lineRenderer);
                    LineRenderer lineRend = newLine.GetComponent<LineRenderer>();
                    // Both line ends sit 4 units along z from their planets' positions.
                    lineRend.SetPosition(0, new Vector3(curPlayer.myPlanet.transform.position.x, curPlayer.myPlanet.transform.position.y, curPlayer.myPlanet.transform.position.z + 4));
                    lineRend.SetPosition(1, new Vector3(GM.findPlayer(curConnection.id).myPlanet.transform.position.x, GM.findPlayer(curConnection.id).myPlanet.transform.position.y, GM.findPlayer(curConnection.id).myPlanet.transform.position.z + 4));
                }
            }

            renderedIDList.Add(curPlayer.id);
        }
    }

    private List<Connection> findAvailableConnections(Player player)
    {
        List<Connection> availableConnections = new List<Connection>();
        foreach (Player potentialPlayer in GM.playerList)
        {
            if (potentialPlayer.connections.Count < MAX_CONNECTIONS && !(player.id.Equals(potentialPlayer.id)) && !(player.isAlreadyConnectedTo(potentialPlayer.id)))
            {
                availableConnections.Add(new Connection(potentialPlayer.id, potentialPlayer.planetType, potentialPlayer.x, potentialPlayer.y));
            }
        }

        return availableConnections;
    }

    /// <summary>
    /// Linear scan with no early exit; true if ID appears anywhere, false for an empty list.
    /// </summary>
    public bool isPairAlreadyDrawn(int ID, List<int> renderedIDList)
    {
        bool inList = false;
        foreach (int id in renderedIDList)
        {
            if (id.Equals(ID))
            {
                inList = true;
            }
        }

        return inList;
    }
}
