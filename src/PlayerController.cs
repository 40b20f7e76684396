/*
 * First-person controller: each frame it moves the Rigidbody from axis input, turns body and
 * camera from the mouse, and on Fire1 raycasts one unit ahead for an NPC. Starting a talk sets
 * talking, which freezes walking and looking and unlocks the cursor until NPC_Base calls
 * StopTalking.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
    public string playerName;
    
    /// <summary>
    /// Units per second; with Run held it doubles, so a full axis moves 10 units per second, about
    /// 0.17 per frame at 60 fps.
    /// </summary>
    private float walkSpeed = 5f;                                       //Speed of player

    /// <summary>
    /// Accumulated yaw in degrees, summed from mouse deltas rather than read back from the
    /// transform.
    /// </summary>
    private float mHorizontal;                                          //Horizontal and Vertical reference
    private float sprintMultiplier = 2f;                                //Lets the player sprint

    private float viewRange = 80f;                                      //Limits the camera's angle
    /// <summary>
    /// Accumulated pitch in degrees, kept within plus or minus viewRange.
    /// </summary>
    private float mVertical = 0f;
    private float mVerticalClamp;
    private float sensitivity = 1f;                                     //Mouse sensitivity

    private Rigidbody rgdb;

    private GameObject fpCamera;
    private Camera cam;

    private GameObject objSpawn;        //Object that determines where the player spawns
    private GameObject world;

    public GameObject spawnObj;

    /// <summary>
    /// True from a successful NPC click until StopTalking; blocks movement and mouse look.
    /// </summary>
    private bool talking;


    // Start is called before the first frame update
    void Start()
    {
        rgdb = GetComponent<Rigidbody>();

        // Find needs an active object named "FirstPersonCamera"; it returns null otherwise and
        // GetComponent then throws.
        fpCamera = GameObject.Find("FirstPersonCamera");
        cam = fpCamera.GetComponent<Camera>();

        objSpawn = GameObject.Find("SpawnPoint");


        Cursor.lockState = CursorLockMode.Locked;

        world = GameObject.Find("World");
    }

    // Update is called once per frame
    void Update()
    {

        WalkLogic();
        MouseControl();
        ClickLogic();
    }

    private void WalkLogic()
    {
        //Walking
        if(talking == false)
        {
            float iHorizontal = Input.GetAxis("Horizontal");             //Uses getAxis for horizontal and vertical movement
            float iVertical = Input.GetAxis("Vertical");

            float speedMultiplier = Input.GetButton("Run") ? sprintMultiplier : 1f;
            
            Vector3 movement = new Vector3(
                iHorizontal * walkSpeed * speedMultiplier * Time.deltaTime,
                0,
                iVertical * walkSpeed * speedMultiplier * Time.deltaTime
            );

            // TransformDirection turns the input into the player's facing, so Vertical moves
            // forward wherever the player looks.
            Vector3 newPosition = transform.position + transform.TransformDirection(movement);

            // MovePosition on the Rigidbody leaves the move to physics instead of setting the
            // transform directly.
            rgdb.MovePosition(newPosition);                                
        }
        
    }

    private void MouseControl()
    {
        if (Input.GetButtonDown("Cancel"))          //Escape unlocks the cursor, Submit locks it again
            Cursor.lockState = CursorLockMode.None;
        else if (Input.GetButtonDown("Submit"))
            Cursor.lockState = CursorLockMode.Locked;

        if(talking == false)
        {
            mVertical += Input.GetAxis("Mouse Y") * sensitivity;
            // Pitch stays within plus or minus 80 degrees and is negated, since a positive X
            // rotation tilts the camera down; moving the mouse up therefore looks up.
            mVertical = Mathf.Clamp(mVertical, -viewRange, viewRange);
            fpCamera.transform.localEulerAngles = new Vector3(Mathf.Clamp(-mVertical, -viewRange, viewRange), 0, 0);    //Limits camera angle to acceptable levels
        
            mHorizontal += Input.GetAxis("Mouse X") * sensitivity;
            transform.localEulerAngles = new Vector3(0, mHorizontal, 0);            //Turns the player
        }
    }

    private void Interactinator()
    {
        if (Input.GetButtonDown("Interact"))
        {

        }
    }

    private void ClickLogic()
    {
        if (Input.GetButtonDown("Fire1"))               //Talk to an NPC in front of the player
        {
            RaycastHit hit;

            // The ray starts at the player's origin along its forward axis and reaches only 1
            // unit, so the NPC must be almost touching.
            if (Physics.Raycast(transform.position, transform.TransformDirection(Vector3.forward), out hit, 1f))
                if (hit.transform.tag == "NPC" && talking == false)
                {
                    // An object tagged NPC must carry NPC_Base, or this is null and the call below
                    // throws.
                    NPC_Base npc = hit.transform.GetComponent<NPC_Base>();

                    talking = true;
                
                    // The cursor is unlocked so the speech-panel buttons can be clicked.
                    Cursor.lockState = CursorLockMode.None;
                    npc.SentenceStructerer(gameObject);
                    
                }
            
        }

        if (Input.GetButtonDown("Fire2"))
        {

        }

    }

    /// <summary>
    /// Called by NPC_Base.CloseDialogue; relocks the cursor for mouse look.
    /// </summary>
    public void StopTalking()
    {
        talking = false;
        Cursor.lockState = CursorLockMode.Locked;
    }
}
