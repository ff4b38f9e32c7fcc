using UnityEngine;

public class shipController : MonoBehaviour
{
    public SpaceGameManager GM;
    public Rigidbody rb;

    //Who owns the ship
    public Player owner; //These need to be wrapped as the type

    public float moveSpeed;
    public Resource resourceCard;

    //The planet we want to go to
    public Vector3 destination;
    public Player targetPlayer;

    public float tolerance;

    // Use this for initialization
    void Start()
    {
        rb = GetComponent<Rigidbody>();
    }

    // Called once per physics step
    void FixedUpdate()
    {
        // Moves along forward, which spawnShip points at the target with LookAt; each step covers
        // moveSpeed * Time.deltaTime units.
        rb.MovePosition(transform.position + transform.forward * moveSpeed * Time.deltaTime);
        // Arrival is measured against the target position taken in sendTheShip; a tolerance of
        // zero or less never counts as arrived.
        if (Vector3.Distance(transform.position,destination)<tolerance){
            GM.shipArrived(resourceCard,targetPlayer);
            print("A ship arrived safely");
            Destroy(gameObject);
        }

    }

    /// <summary>
    /// Must run before the first FixedUpdate, since destination, targetPlayer and resourceCard are
    /// read there.
    /// </summary>
    public void sendTheShip(Player creator, Player target, Resource card) {
        owner = creator;
        targetPlayer = target;
        resourceCard = card;
        destination = target.myPlanet.transform.position;
    }

    /*For object collision*/
    public void OnCollisionEnter(Collision collision){
        
        // Any collision counts as a crash, including with the target planet if it is touched
        // before tolerance is reached, so the card is lost.
        GM.shipCrashed(resourceCard,targetPlayer);

        //Explosion at the ship's position
        GameObject particles = Instantiate(explosion, transform.position, GetComponentInChildren<Transform>().rotation);

        //Destroy the explosion and the ship
        Destroy(particles, 2f);
		Destroy(gameObject);
    }

    /// <summary>
    /// Explosion prefab assigned in the inspector.
    /// </summary>
    [SerializeField]
    private GameObject explosion;

}
