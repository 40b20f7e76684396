/*
 * Same walking and mouse-look scheme as PlayerController, but clicks edit terrain instead of
 * starting talks. Fire1 and Fire2 cast a ray from the camera through its viewport centre and, on
 * hitting an object tagged Terrain, pass the hit point to its Marching component to add or remove
 * terrain.
 */
using UnityEngine;

public class PlayerControllerOldTerrain : MonoBehaviour
{
    public string playerName;
    private float walkSpeed = 5f;                                       //Speed of player

    private float mHorizontal;                                          //Horizontal and Vertical reference
    private float sprintMultiplier = 2f;                                //Lets the player sprint

    private float viewRange = 80f;                                      //Limits the camera's angle
    private float mVertical = 0f;
    private float mVerticalClamp;
    private float sensitivity = 1f;                                     //Mouse sensitivity

    private Rigidbody rgdb;

    private GameObject fpCamera;
    private Camera cam;

    /// <summary>
    /// Gates movement and look as in PlayerController; StopTalking clears it.
    /// </summary>
    private bool talking;


    // Start is called before the first frame update
    void Start()
    {
        rgdb = GetComponent<Rigidbody>();

        // Find needs an active object named "FirstPersonCamera"; without it cam stays unset and
        // the click rays throw.
        fpCamera = GameObject.Find("FirstPersonCamera");
        cam = fpCamera.GetComponent<Camera>();


        Cursor.lockState = CursorLockMode.Locked;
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

            // Run doubles speed: a full axis gives 5 × 2 = 10 units per second, scaled by
            // Time.deltaTime each frame.
            float speedMultiplier = Input.GetButton("Run") ? sprintMultiplier : 1f;
            
            Vector3 movement = new Vector3(
                iHorizontal * walkSpeed * speedMultiplier * Time.deltaTime,
                0,
                iVertical * walkSpeed * speedMultiplier * Time.deltaTime
            );

            // The input is rotated into the player's facing before being added to the position.
            Vector3 newPosition = transform.position + transform.TransformDirection(movement);

            // Moving through the Rigidbody keeps collisions under physics.
            rgdb.MovePosition(newPosition);                                
        }
        
    }

    private void MouseControl()
    {
        // Escape and Submit are read even while talking, so the cursor can be freed at any time.
        if (Input.GetButtonDown("Cancel"))          //Escape unlocks the cursor, Submit locks it again
            Cursor.lockState = CursorLockMode.None;
        else if (Input.GetButtonDown("Submit"))
            Cursor.lockState = CursorLockMode.Locked;

        if(talking == false)
        {
            mVertical += Input.GetAxis("Mouse Y") * sensitivity;
            // Pitch stays within plus or minus 80 degrees; it is negated because a positive X
            // rotation tilts the camera down.
            mVertical = Mathf.Clamp(mVertical, -viewRange, viewRange);
            fpCamera.transform.localEulerAngles = new Vector3(Mathf.Clamp(-mVertical, -viewRange, viewRange), 0, 0);    //Limits camera angle to acceptable levels
        
            mHorizontal += Input.GetAxis("Mouse X") * sensitivity;
            // Yaw keeps accumulating without a bound; only its angle modulo 360 affects the
            // rotation.
            transform.localEulerAngles = new Vector3(0, mHorizontal, 0);            //Turns the player
        }
    }

    private void ClickLogic()
    {
        if (Input.GetButtonDown("Fire1"))               //Creation
        {
            // Viewport (0.5, 0.5) is the centre of the camera's view, so the ray goes straight out
            // from the middle of the screen.
            Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 1));   //Fires raycast from camera
            RaycastHit hit;

            // No distance is given, so the ray reaches any collider in its path.
            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.tag == "Terrain")
                {
                    // Tagged Terrain objects must carry Marching; the world-space hit point is
                    // passed unchanged.
                    hit.transform.GetComponent<Marching>().PlaceTerrain(hit.point);
                }
            }
        }

        if (Input.GetButtonDown("Fire2"))               //Deletion
        {

            Ray ray = cam.ViewportPointToRay(new Vector3(0.5f, 0.5f, 1));   //Fires raycast from camera
            RaycastHit hit;

            if (Physics.Raycast(ray, out hit))
            {
                if (hit.transform.tag == "Terrain")
                {
                    // Fire2 follows the same ray and tag test as Fire1 but calls RemoveTerrain.
                    hit.transform.GetComponent<Marching>().RemoveTerrain(hit.point);
                }
            }
        }

    }

    /// <summary>
    /// Clears talking and relocks the cursor.
    /// </summary>
    public void StopTalking()
    {
        talking = false;
        Cursor.lockState = CursorLockMode.Locked;
    }
}
