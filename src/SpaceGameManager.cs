using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the lobby, the resource and crisis timers, and ship launches, and pushes each player change
/// to the phones.
/// </summary>
public class SpaceGameManager : MonoBehaviour
{
    public GameObject spaceShipTemplate;
    public GameObject planet;
    public SocketTest socketTest;
    public PlanetView planetView;

    //For the times on the screen
    public float timerNeeds;

    public List<Player> playerList = new List<Player>();
    public List<Resource> resourceList = new List<Resource>();
    /// <summary>
    /// Start combines these into 5 × 8 = 40 "color-shape" types; each joining player takes one, so
    /// at most 40 can join.
    /// </summary>
    public string[] planetShapes = new string[5] { "circle", "ellipse", "halfcircle", "maskcircle", "rectangle" };
    public string[] planetColors = new string[8] { "black", "gray", "green", "orange", "pink", "purple", "red", "white" };
    public List<string> planetTypes = new List<string>();
    public List<GameObject> planets = new List<GameObject>();
    public float timeUntilResources = 2f;
    public float timerResoures = 2f;
    public float timeUntilNeeds = 120f;
    public int wave = 1;

    public bool gameStarted = false;

    public GameObject lobbyCanvas, gameCanvas;

    //Text to show the amount of players connected
    public Text connectedPlayers;
    public Text countDownTimer;

    //So each resource generated has their own ID
    int resourceUnqiueID = 0;

    // Use this for initialization
    void Start()
    {
        timerNeeds = timeUntilNeeds;

        //For all colors in each shape
        //Knowledge that this is a 2D circle
        foreach (string shape in planetShapes)
        {
            //Iterating through the shape of the planet (2D or 3D)
            foreach (string color in planetColors)
            {
                //Iterating through the color of the planet 
                //These should have both 
                planetTypes.Add(color + "-" + shape);
            }
        }
    }

    // Called once per physics step
    void FixedUpdate()
    {
        if(gameStarted){
            // Both timers only count down after startGame.
            timerResoures -= Time.deltaTime;
            timerNeeds -= Time.deltaTime;

            //Sends the resources each time the resource timer runs out
            if (timerResoures <= 0)
            {
                print("Sending to resources to players");
                // The wave number is passed as the count, so wave 3 hands out 3 food cards every
                // timeUntilResources seconds.
                allPlayersGainResources(wave,"food",1);

                // Crises are reassigned on every resource tick, so the one checked by
                // resolveCrises is whichever was assigned last.
                assignCrises(wave,"food",1);

                //Reset the timer
                timerResoures = timeUntilResources;

            }

            //Everyone should have recieved all their resources
            if (timerNeeds <= 0)
            {
                // Crises are resolved before wave is raised, so the next round's ticks deal one
                // more card and one more crisis.
                resolveCrises();
                timerNeeds = timeUntilNeeds;
                wave++;
            }

            //Update the text on the screen
            countDownTimer.text = timerNeeds.ToString();
        }
    }

    public void startGame(){
        print("Starting the game");
        changePlayersStatesToGame();
        lobbyCanvas.SetActive(false);
        gameCanvas.SetActive(true);
        // Instantiates fresh copies each call, so calling it again would place a second set of
        // planets.
        spawnPlanets(); //Should happen only once
        planetView.CreateConnections(); 
        gameStarted = true;
    }

    //Spawns a ship from a player to another player
    //Requries the player, the planet they are going towards, and the type of resource
    public void spawnShip(int owningPlayerID, string targetPlayerPlanet, int resourceCardID)
    {
		// Ship requests before the game starts are ignored.
		if (gameStarted){
        //Run the find player function
        Player owner = findPlayer(owningPlayerID);
        // The target is looked up by planet type string, not by player id.
        Player target = findPlayer(targetPlayerPlanet);
        Resource resource = findResource(resourceCardID);

        //Only ship a resource the owner is holding, to a planet in the game
        if (!playerList.Contains(owner) || !playerList.Contains(target) || !owner.resources.Contains(resource))
        {
            return;
        }

        var spaceShip = Instantiate(spaceShipTemplate, owner.myPlanet.transform.position,
            Quaternion.identity);

        //Send the ship out to the player
        spaceShip.GetComponent<shipController>().sendTheShip(owner,target,resource);
        // Set here, before the ship's first FixedUpdate, which calls GM on arrival.
        spaceShip.GetComponent<shipController>().GM = this;

        //Sets the direction of the spaceship
        spaceShip.transform.LookAt(target.myPlanet.transform.position);

        //Remove the resource that was shipped off
        owner.resources.Remove(resource);

        //Update the player that they shipped off
        socketTest.sendPlayerInfo(owner.toJsonString());

        Debug.Log(spaceShip.name + " A ship was created"); //This log really small, you cant even see it

		}
    }

    //This function will be run when the ship crashes
    public void shipCrashed(Resource lostSupplies, Player targetPlayer)
    {
        //Remove from the global resouce list
        resourceList.Remove(lostSupplies);

        //Notify the previous owners
        foreach (Player player in lostSupplies.previousOwners)
        {
            player.playerLog.Add(new Message("worried","The ship carrying "+lostSupplies.type+" that was heading to "+targetPlayer.name+" has crashed!"));
            //Update them on thier player canvas
            socketTest.sendPlayerInfo(player.toJsonString());
        }
    }

    //This function will be run when the player lands on their planet
    public void shipArrived(Resource supplies, Player targetPlayer)
    {
        print("Running the ship arrived function");
        //Add to the resource list of the target player onto their player card
        targetPlayer.resources.Add(supplies);
        socketTest.sendPlayerInfo(targetPlayer.toJsonString());

        //Notify the previous owners
        foreach (Player player in supplies.previousOwners)
        {
            player.playerLog.Add(new Message("happy", "The ship carrying "+supplies.type+" that was heading to "+targetPlayer.name+" has arrived!"));
            //Update them on thier player canvas
            socketTest.sendPlayerInfo(player.toJsonString());
            print("Sending notes to the previous owners");
            Debug.Log(player.playerLog);
        }

        //The target now owns the card, so it hears where the card goes next
        supplies.addOwner(targetPlayer);
    }

    //Handles the distribution of resources to the players
    public void allPlayersGainResources(int numPlayers, string type, int amount)
    {
        // i-- below retries when the chosen player is full; the Exists check ends the loop once
        // every player holds 4 cards, and also covers an empty list.
        for (int i = 0; i < numPlayers; i++)
        {
            //Stop when no player has room for another resource
            if (!playerList.Exists(p => p.resources.Count < 4))
            {
                break;
            }

            // 1)get a random player
            Player currentPlayer = playerList[Random.Range(0, playerList.Count)];

            //2)if the player doesn't have 4 resources, add one then break
            //If can be done randomly
            //If player has 4 resources, try again with different player
            if (currentPlayer.resources.Count < 4)
            {
                // Each player holds at most 4 cards.
                Resource newResource = new Resource(resourceUnqiueID++, type, amount, currentPlayer);
                currentPlayer.resources.Add(newResource);
                resourceList.Add(newResource);

                //Safe State to pass Interfaces to Clients
                socketTest.sendPlayerInfo(currentPlayer.toJsonString());

                //Break off to the next player
            }
            else
            {
                i--;
            }
        }
    }

    //Distributes bad resources to a player
    public void assignCrises(int numPlayers, string type, int amount)
    {
        // Picks with replacement, so one player can be hit several times in a tick and only the
        // last crisis stays.
        for (int i = 0; i < numPlayers && playerList.Count > 0; i++)
        {
            // 1)get a random player
            Player badPlayer = playerList[Random.Range(0, playerList.Count)];

            //2) Assigning a crisis to the player. Every player should have one (do not use pointers)
            //This Crisis resource is not generated in the resourceList
            badPlayer.crisis = new Resource(resourceUnqiueID++, type, amount, badPlayer);
            //Safe State to pass Interfaces to Clients
            socketTest.sendPlayerInfo(badPlayer.toJsonString());
        }
    }
    
    //Resolves all the players crises to see if they can use what they have, 
    public void resolveCrises()
    {
        foreach (Player player in playerList)
        {
            if (player.crisis != null)
            {
                bool missingResource = true;

                //Find the crisis resource in their inventory                
                for (int i = 0; i < player.resources.Count; i++)
                {
                    if (player.resources[i].type == player.crisis.type)
                    {
                        //If they have the ability to solve their crisis consume that resource
                        player.resources.RemoveAt(i);
                        missingResource = false;
                        break;
                    }
                }

                //If player cant support their crisis, player is dead
                if (missingResource)
                {       
                    // Dead players stay in playerList and can still be dealt cards and crises.
                    player.state = "dead";
                    socketTest.sendPlayerInfo(player.toJsonString());
                }
            }
        }
    }

    public void changePlayersStatesToGame()
    {
        foreach (Player player in playerList)
        {
            player.state = "game";
            socketTest.sendPlayerInfo(player.toJsonString());
        }
    }

    /*Using local coordinates to set the position */
    public void spawnPlanets()
    {
        GameObject planet;

        //Determines how far away the planet is in the reference frame
        int distanceFromCenter = 10;

        // Player is the same as the planet GO
        for (int i = 0; i < playerList.Count; i++)
        {
            Player pl = playerList[i];
            // Before this, myPlanet holds a template from planets; it is replaced by the new
            // instance below.
            planet = Instantiate(pl.myPlanet);

            // Gather the angle of the planet from the total players
            float angle = (float)i / playerList.Count * 2 * Mathf.PI;
            float x = Mathf.Cos(angle);
            float y = Mathf.Sin(angle);

            //Place the planet on a circle around the center
            planet.transform.position = new Vector3(x, y, 0) * distanceFromCenter;

            //Set the planet in the player
            pl.myPlanet = planet;
            // Stored already scaled, so the JSON matches the planet's scene position.
            pl.x = x * distanceFromCenter;
            pl.y = y * distanceFromCenter;
            // The planet object is named after the player id.
            planet.name = pl.id.ToString();
            planet.tag = "Player";

            //Make the planet bigger
            planet.transform.localScale = new Vector3(2f, 2f, 2f);

            //Update the player with its new position
            socketTest.sendPlayerInfo(pl.toJsonString());
        }
    }

    //Adds new players everytime the phone camera scans it
    public void addNewPlayer(int id)
    {
        // Joining is only allowed in the lobby and while a planet type remains.
        if (!gameStarted && planetTypes.Count > 0)
        { // Only add people during the lobby states
            int planetIndex = Random.Range(0, planetTypes.Count);
            // planets is read with the same index as planetTypes, so both lose the taken entry;
            // the name starts as the id.
            Player newPlayer = new Player(id.ToString(), id, planetTypes[planetIndex], planets[planetIndex]);

            //Remove the planet from availible ones since its taken
            planetTypes.RemoveAt(planetIndex);
            planets.RemoveAt(planetIndex);

            //Add the player to the live list of players
            playerList.Add(newPlayer);

            //Change the state of the lobby "player connected"
            connectedPlayers.text = arrayListToString(playerList);

            //Safe State to pass Interfaces to Clients
            socketTest.sendPlayerInfo(newPlayer.toJsonString());
        }
    }
    //Change the player name
    public void changePlayerName(string playerName, int id)
    {
        foreach (Player player in playerList)
        {
            // Every player with this id is renamed; the lobby list is refreshed even when none
            // matches.
            if (player.id == id)
            {
                player.name = playerName;
                //Safe State to pass Interfaces to Clients
                socketTest.sendPlayerInfo(player.toJsonString());
            }
        }

        //Change the state of the lobby "player connected"
        connectedPlayers.text = arrayListToString(playerList);
    }

    //Finds a player when they are apart of the game
    public Player findPlayer(int id)
    {
        // When nothing matches, this returns a new Player with id 0 and no crisis that is not in
        // playerList; with duplicates the last match wins.
        Player returnedPlayer = new Player();
        foreach (Player player in playerList)
        {
            if (player.id == id)
            {
                returnedPlayer = player;
            }
        }
        return returnedPlayer;
    }

    //Find a player based on the planet they are on
    public Player findPlayer(string planet)
    {
        Player returnedPlayer = new Player();
        foreach (Player player in playerList)
        {
            if (player.planetType == planet)
            {
                returnedPlayer = player;
            }
        }
        return returnedPlayer;
    }

    //Find an actual resource object within the index of resources
    public Resource findResource(int id)
    {
        // The placeholder is held by no player, so spawnShip rejects ids that are not found.
        Resource returnedResource = new Resource(0,"test",0); //Placeholder resource
        foreach (Resource resource in resourceList)
        {
            if (resource.id == id)
            {
                returnedResource = resource;
            }
        }
        return returnedResource;
    }

    //Checks to see if the player exists after its created on joining the game
    public bool playerInGame(int id){
        bool returnBool = false;
        foreach(Player player in playerList){
            if(player.id == id){
                returnBool = true;
            }
        }
        return returnBool;
    }

    //Convert the list of players to a string
    public string arrayListToString(List<Player> arraylist){
        string playersString = string.Empty;
        // Numbered from 1, one player per line, for example "1. 7\n2. 12\n".
        for(int i = 1; i <= playerList.Count;i++){
            playersString += i + ". " + playerList[i-1].name+"\n";
        }
        return playersString;
    }
}
