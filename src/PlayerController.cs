/*
 * Drives the player's movement, look, camera view, zoom, flashlight range and crosshair spread
 * from input. Update reads input each frame and stores a velocity plus summed yaw and pitch;
 * FixedUpdate applies them to the Rigidbody and first-person camera, clamps pitch and clears them.
 * Start caches two cameras and the lights from fixed child indices, opens the view saved in
 * PlayerPrefs, and finds or creates the UI, handing it the player's components. SwapCamera and
 * Zoom share the zooming and thirdPerson flags: zooming in third person swaps to the first-person
 * camera, and leaving zoom swaps back.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Rigidbody))]
public class PlayerController : MonoBehaviour
{
	//Vector for Movement:
	private Vector3 velocity = Vector3.zero;
	//Vector for rotation:
	private Vector3 rotation = Vector3.zero;
	/// <summary>
	/// Pitch limit in degrees; FixedUpdate clamps currentCameraRotationX to -85..85.
	/// </summary>
	private float cameraRotationLimit = 85;

	//Input axes:
	private float xMov;
	private float zMov;
	private float xRot;
	private float yRot;

	//Camera rotation variables:
	private float cameraRotationX = 0;
	/// <summary>
	/// Total camera pitch, while cameraRotationX holds only the input gathered since the last
	/// FixedUpdate.
	/// </summary>
	private float currentCameraRotationX = 0;

	//[]Settings Variable:

	[Header("Player Speed: ")]
	[Tooltip("This is how fast the player can run.")]
	[SerializeField]
	[Range(0, 1)]
	private float playerRunningSpeed = 1.0f;
	[Tooltip("This is how fast the player can run when pressing shift.")]
	[SerializeField]
	[Range(0.8f, 2)]
	private float playerSprintSpeed = 1.56f;
	[Tooltip("This is how fast the player can run in the simplified version.")]
	[SerializeField]
	[Range(0, 1)]
	private float simplifiedRunningSpeed = 1.0f;

	[Header("Look Sensitivity: ")]
	[Tooltip("This is the speed at which you can look around.")]
	[SerializeField]
	[Range(0, 0.7f)]
	public float lookSensitivity = 0.6f;
	[Tooltip("This is how sensitive the look is while zoomed.")]
	[SerializeField]
	[Range(0.1f, 0.3f)]
	public float zoomedLookSensitivity = 0.3f;

	[Header("Crosshair Settings: ")]
	[Tooltip("How wide the crosshair goes when the player is running.")]
	[SerializeField]
	private float crosshairRunPosition = 35f;
	[Tooltip("How wide the crosshair goes when the player is standing.")]
	[SerializeField]
	private float crosshairStandPosition = 20f;

	[Header("Camera Settings: ")]
	[Tooltip("This is the default zoom for the camera.")]
	[SerializeField]
	private float camDefaultZoom = 60;
	[Tooltip("This is how far the player is able to zoom in with their weapon.")]
	[SerializeField]
	private float camZoomDistance = 30;
    [Tooltip("Rotate around the player character (Third-Person Only).")]
	[Range(0,10)]
    public float lerpSpeed = 0.5f;

	[Header("Flashlight: ")]
	[Tooltip("This is how bright the player's lights can get.")]
	[SerializeField]
	private float maximumLightIntensity = 45;
    
    /// <summary>
    /// Unzoomed sensitivity saved in Start; Zoom(tempLookSensitivity, false) restores it when zoom
    /// ends, including from Player's Die.
    /// </summary>
    [HideInInspector]
    public float tempLookSensitivity;
    [HideInInspector]
    public bool zooming;
    public bool thirdPerson;
    /// <summary>
    /// World rotation of the graphics captured when H is first pressed in third person and held
    /// while H stays down.
    /// </summary>
    private Quaternion graphicsOriginRotation;
    [HideInInspector]
    public Transform graphics;
    /// <summary>
    /// Copied from GameManager in Start; it selects the alternate input axes, a fixed speed and an
    /// on/off flashlight.
    /// </summary>
    private bool simplified;

    //Sound variables
    public AudioClip flashlightAudio;

	//Component Caching.
	Rigidbody rb;
	Camera[] cams;
    List<Light> Lights = new List<Light>();
    
    //Other stuff
	[Tooltip("Current movement speed of the player.")]
	private float movementSpeed;

    [HideInInspector]
	public GameObject UIInstance;
    [HideInInspector]
	public PlayerUI playerUI;
	[Header("UI Prefab: ")]
	[SerializeField]
	GameObject UI;

	//Dissolvers
    [Header("Dissolver: ")]
	public Material lastLvlDissolver;

	void Start()
	{
        simplified = GameManager.instance.simplified;
        //Get components:
        rb = GetComponent<Rigidbody>();
		// Index 0 must be the first-person camera under the player and index 1 the third-person
		// camera nested under it; SwapCamera, Zoom and FixedUpdate depend on this order.
		cams = new Camera[2]; //Remember to order the cameras correctly.
        cams[0] = gameObject.transform.GetChild(0).gameObject.GetComponent<Camera>(); //First person camera
        cams[1] = cams[0].transform.GetChild(0).gameObject.GetComponent<Camera>(); //Third person camera

        //Grab Lights
        for(int i = 0; i < transform.Find("Camera").GetChild(2).childCount; i++)
        {
            // Each child of the Camera object's third child must carry a Light; FlashLight reads
            // Lights[1], so outside simplified mode at least two are needed.
            Lights.Add(gameObject.transform.Find("Camera").GetChild(2).GetChild(i).GetComponent<Light>());
        }

        cams[0].fieldOfView = camDefaultZoom;
        cams[1].fieldOfView = camDefaultZoom;

        //Set zoom actions
        tempLookSensitivity = lookSensitivity;
        
        //Reference graphics
        graphics = cams[0].transform.GetChild(1);

        //Third-person prefs
        if(PlayerPrefs.GetInt("ThirdPerson") == 1)
        {
            // Starting in third person enables only cams[1], with its post-processing, and makes
            // it PlayerShooting's camera.
            cams[0].enabled = false;
            cams[0].GetComponent<PostProcessingBehaviour>().enabled = false;
                    
            cams[1].enabled = true;
            cams[1].GetComponent<PostProcessingBehaviour>().enabled = true;

            //On this instance, thirdperson cam will be the active camera
            thirdPerson = true;
            GetComponent<PlayerShooting>().cam = cams[1];
        }
        else
        {
            thirdPerson = false;
        }

        //Initialize UI
        if(!GameObject.Find("UI"))
        {
            // The instance is renamed to the prefab's name, which drops the "(Clone)" suffix Unity
            // adds.
            UIInstance = Instantiate(UI);
            UIInstance.name = UI.name;
        }
        else
        {
            UIInstance = GameObject.Find("UI");
        }
        playerUI = UIInstance.GetComponent<PlayerUI>();
        playerUI.SetPlayerScripts(GetComponent<PlayerController>(), GetComponent<JumpController>(), 
        GetComponent<Player>(), GetComponent<SaveInformation>(), GetComponent<PlayerShooting>(), 
        GetComponent<Psychokinesis>());
        
        //Load position when loading a level.
        if(DataManager.LoadingProgress)
        {
            // The saved position is loaded once and the flag cleared, so a later Start does not
            // reload it.
            GetComponent<SaveInformation>().LoadPosition();
            DataManager.LoadingProgress = false;
        }

        //Set dissolver for last level
        if(SceneManager.GetActiveScene().name == "Map5")
            GetComponent<SetPosition>().mat = lastLvlDissolver;

        //Set up player for the simplified mode
        if(simplified)
        {
            for(int i = 0; i < Lights.Count; i++)
            {
                // Simplified mode fixes each light's range at 30 and switches the light holder
                // off; the Flashlight button toggles it later.
                Lights[i].range = 30;
            }
            Lights[0].transform.parent.gameObject.SetActive(false);
        
            movementSpeed = simplifiedRunningSpeed;
        }
	}

	void Update()
	{
        //Set one of the cameras to be the primary camera.
        if(Input.GetKeyDown(KeyCode.G))
        {
            SwapCamera();
        }

        //PAUSE.
        if(DataManager.GamePaused)
        {
            if(Cursor.lockState != CursorLockMode.None)
            {
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true; //when paused, cursor will be visible.
            }

            //Set velocities to 0 when game has been paused.

            velocity.Set(0,0,0);
            // Clearing the pending move and look keeps FixedUpdate from applying input gathered
            // before the pause; the return skips all input handling.
            rotation.Set(0,0,0);
            cameraRotationX = 0;
            return;
        }
        else
        { //else false, cursor will not be visible.
            if(Cursor.lockState != CursorLockMode.Locked)
            {
                Cursor.lockState = CursorLockMode.Locked;
                Cursor.visible = false;
            }
        }

        if(!simplified)
        {
            // Sprint applies only while grounded; in simplified mode movementSpeed keeps the value
            // Start gave it.
            if(GetComponent<JumpController>().isGrounded && Input.GetButton("Sprint"))
            {
                movementSpeed = playerSprintSpeed;
            }
            else
            {
                //Player movement speed
                movementSpeed = playerRunningSpeed;
            }

            xMov = Input.GetAxisRaw("Horizontal");
            zMov = Input.GetAxisRaw("Vertical");
        }
        else
        {
            xMov = Input.GetAxisRaw("AltHorizontal");
            zMov = Input.GetAxisRaw("AltVertical");
        }

		yRot = Input.GetAxisRaw("Mouse X");
		xRot = Input.GetAxisRaw("Mouse Y");

		Vector3 movHorizontal = transform.right * xMov;
		Vector3 movVertical = transform.forward * zMov;


		// While H is held the last velocity is kept, so the player keeps moving as before free
		// look began.
		if(!Input.GetKey(KeyCode.H))
			velocity = (movHorizontal + movVertical) * (movementSpeed * 10);


		// Summed over the frames until FixedUpdate applies and clears them.
		rotation += new Vector3(0, yRot, 0) * (lookSensitivity * 10);
		// FixedUpdate subtracts this sum from the pitch, so positive Mouse Y input tilts the
		// camera up.
		cameraRotationX += xRot * (lookSensitivity * 10);

        FlashLight();

        //For zooming.
        if(Input.GetButton("Fire2") || Input.GetAxis("Fire2") > 0.5)
        {
            // Zoom acts only on the frame the state changes, so calling it every frame is
            // harmless.
            Zoom(zoomedLookSensitivity, true);

            // After Zoom's swap, PlayerShooting's camera is cams[0] in both views.
            float fieldOfView = GetComponent<PlayerShooting>().cam.fieldOfView;

            if(Input.GetAxis("Mouse ScrollWheel") != 0)
            {
				//Mouse Sensitivity Controls
				if(Input.GetButton("Sprint"))
				{
					// With Sprint held the wheel changes only sensitivity: a reading of 0.1 lowers
					// it by about 0.0014.
					lookSensitivity -= (Input.GetAxis("Mouse ScrollWheel") / 70);
				}
				else //Zoom Controls
				{
					// Without Sprint the wheel zooms and scales sensitivity with it: a reading of
					// 0.1 narrows the view by 1.5 degrees and lowers sensitivity by 0.004.
					fieldOfView -= Input.GetAxis("Mouse ScrollWheel") * 15;
					lookSensitivity -= (Input.GetAxis("Mouse ScrollWheel") / 25);
				}
            }

            //Camera Zoom Limits
            if(fieldOfView <= 3)
                fieldOfView = 3;
            else if(fieldOfView >= camZoomDistance)
                fieldOfView = camZoomDistance;

            //Set new FOV
			cams[0].fieldOfView = fieldOfView;

            // Sensitivity is kept within 0.001..zoomedLookSensitivity, so it never reaches zero or
            // exceeds the zoomed value.
            if(lookSensitivity <= 0)
                lookSensitivity = 0.001f;
            else if(lookSensitivity >= zoomedLookSensitivity)
                lookSensitivity = zoomedLookSensitivity;

            // Shows the zoomed sensitivity to three decimals, for example "Sens. 0.300".
            playerUI.crosshairZoomed.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = 
            "Sens. " + lookSensitivity.ToString("F3");

        }
        else
        {
            // Leaving zoom restores the saved sensitivity, and cams[0] gets the default field of
            // view every frame.
            Zoom(tempLookSensitivity, false);
            cams[0].fieldOfView = camDefaultZoom;
        }

		FreeRotation();
	}


    //Allows player to use another camera in third-person mode.
	private void SwapCamera()
	{
		foreach(Camera cam in cams)
		{
			// Each camera is toggled, so one stays enabled only while they start in opposite
			// states; the enabled one becomes PlayerShooting's camera.
			cam.enabled = !cam.enabled;
			cam.GetComponent<PostProcessingBehaviour>().enabled = cam.enabled;

			if(cam.enabled)
                GetComponent<PlayerShooting>().cam = cam;
        }
        if(cams[1].enabled)
        {
            thirdPerson = true;
            // The view is saved so Start opens in it next time.
            PlayerPrefs.SetInt("ThirdPerson", 1);
        }
        else
        {
            thirdPerson = false;
            PlayerPrefs.SetInt("ThirdPerson", 0);
        }
	}

	void FreeRotation()
	{
        //Set origin back to pre-rotation for rifle during free rotation.
        if(Input.GetKeyDown(KeyCode.H) && thirdPerson)
        {
            // Captured only on the press frame, so the graphics hold this rotation while H stays
            // down.
            graphicsOriginRotation = graphics.rotation;
        }

		//Rotate freely with rifle staying at the same position
		if(Input.GetKey(KeyCode.H) && thirdPerson)
		{
			graphics.rotation = graphicsOriginRotation;
		}
		//Lerp to original rotation (when rotating from free rotation)
		else if(!Input.GetKey(KeyCode.H) || graphics.localRotation != Quaternion.identity)
		{
			graphics.rotation = Quaternion.Lerp(graphics.rotation, cams[0].transform.rotation, 
            Time.deltaTime * lerpSpeed);
		}

		//Damper
		if(thirdPerson)
        {
            //Detach from camera in third-person.
            graphics.parent = null;
            // In third person the graphics leave the camera hierarchy and trail cams[0]'s position
            // at five times lerpSpeed; in first person they are reattached to it every frame.
            graphics.position = Vector3.Lerp(graphics.position, cams[0].transform.position, 
            Time.deltaTime * (lerpSpeed * 5));
        }
		else
		{
			graphics.parent = cams[0].transform;
        }
	}

	void FlashLight()
	{
        //Change intensity of lights.
        if(Input.GetAxis("Mouse ScrollWheel") != 0
        && !Input.GetButton("Fire2") && !simplified)
        {
            //flashlight sound setups
            bool start = false;
            bool end = false;

            // Lights[1] decides on or off: the sound plays once when its range rises from zero or
            // drops to zero, not while it changes in between.
            if(Lights[1].range == 0)
            {
                start = true;
            }
            else
            {
                end = true;
            }

            for(int i = 0; i < Lights.Count; i++)
            {
                // Range moves 30 units per wheel unit and is clamped to 0..maximumLightIntensity;
                // a reading of 0.1 from range 0 gives 3.
                Lights[i].range += Input.GetAxis("Mouse ScrollWheel") * 30;

                //Light Intensity Clamps
                if(Lights[i].range >= maximumLightIntensity)
                    Lights[i].range = maximumLightIntensity;
                else if(Lights[i].range <= 0)
                    Lights[i].range = 0;
            }
            //Play flashlight sound
            if(Lights[1].range != 0 && start)
            {
                GetComponent<AudioSource>().PlayOneShot(flashlightAudio);
            }
            else if(Lights[1].range == 0 && end)
            {
                GetComponent<AudioSource>().PlayOneShot(flashlightAudio);
            }
        }
        else if(Input.GetButtonDown("Flashlight") && simplified)
        {
            // Simplified mode has no dimming; the button toggles the whole light holder.
            Lights[0].transform.parent.gameObject.SetActive(!Lights[0].transform.parent.gameObject.activeSelf);
            GetComponent<AudioSource>().PlayOneShot(flashlightAudio);
        }
	}

	public void Zoom(float zoomLookSens, bool isZooming)
	{
		// Only a change of zoom state does anything, so repeated calls with the same flag leave
		// sensitivity, cameras and crosshair as they are.
		if(zooming != isZooming)
		{
			if(isZooming && thirdPerson)
			{
				SwapCamera();
                // SwapCamera sets thirdPerson false on switching to cams[0]; setting it back lets
                // leaving zoom swap to third person again.
                thirdPerson = true;
			}
			else if(!isZooming && thirdPerson)
			{
				SwapCamera();
			}

			lookSensitivity = zoomLookSens;

			// Crosshair parts are toggled, not set, so they must start in the unzoomed state to
			// show correctly.
			for(int i = 0; i < playerUI.crosshair.Length; i++)
            playerUI.crosshair[i].SetActive(!playerUI.crosshair[i].activeSelf);
            playerUI.crosshairZoomed.SetActive(!playerUI.crosshairZoomed.activeSelf);

			//Update
			zooming = isZooming;
		}
	}

	void FixedUpdate()
	{
		// Moving spreads the four crosshair parts toward ±crosshairRunPosition and standing pulls
		// them to ±crosshairStandPosition, each step covering a share of the gap set by twice the
		// frame time; Unity's Vector3 comparison is approximate, so the updates stop once close
		// enough.
		if(velocity != Vector3.zero)
		{
			//Crosshair will expand out.
			if(playerUI.crosshair[0].transform.localPosition
                != new Vector3(-crosshairRunPosition, 0, 0))
			{
				playerUI.crosshair[0].transform.localPosition = 
				Vector3.Lerp(playerUI.crosshair[0].transform.localPosition, 
                new Vector3(-crosshairRunPosition, 0, 0), 
				Time.deltaTime * 2);

				playerUI.crosshair[1].transform.localPosition = 
				Vector3.Lerp(playerUI.crosshair[1].transform.localPosition, 
				new Vector3(crosshairRunPosition, 0, 0), 
				Time.deltaTime * 2);

				playerUI.crosshair[2].transform.localPosition = 
				Vector3.Lerp(playerUI.crosshair[2].transform.localPosition, 
				new Vector3(0, crosshairRunPosition, 0), 
				Time.deltaTime * 2);
				
				playerUI.crosshair[3].transform.localPosition = 
				Vector3.Lerp(playerUI.crosshair[3].transform.localPosition, 
                new Vector3(0, -crosshairRunPosition, 0), 
				Time.deltaTime * 2);
			}

			// Velocity is in units per second, so it is scaled by the fixed step; MovePosition
			// moves the Rigidbody through physics.
			rb.MovePosition(rb.position + velocity * Time.fixedDeltaTime);
		}
		else if(playerUI.crosshair[0].transform.localPosition != 
		new Vector3(-crosshairStandPosition, 0, 0)) //When not moving - crosshair will retract
		{
			playerUI.crosshair[0].transform.localPosition = 
			Vector3.Lerp(playerUI.crosshair[0].transform.localPosition, 
			new Vector3(-crosshairStandPosition, 0, 0), 
			Time.deltaTime * 2);

			playerUI.crosshair[1].transform.localPosition = 
			Vector3.Lerp(playerUI.crosshair[1].transform.localPosition, 
			new Vector3(crosshairStandPosition, 0, 0), 
			Time.deltaTime * 2);

			playerUI.crosshair[2].transform.localPosition = 
			Vector3.Lerp(playerUI.crosshair[2].transform.localPosition, 
			new Vector3(0, crosshairStandPosition, 0), 
			Time.deltaTime * 2);

			playerUI.crosshair[3].transform.localPosition = 
			Vector3.Lerp(playerUI.crosshair[3].transform.localPosition, 
			new Vector3(0, -crosshairStandPosition, 0), 
			Time.deltaTime * 2);
		}

		if(rotation != Vector3.zero)
		{
			// Yaw turns the whole body, and the summed rotation is cleared so each input is
			// applied once.
			rb.MoveRotation(rb.rotation * Quaternion.Euler(rotation));
			rotation = Vector3.zero;
		}

		if (cams[0] != null)
		{
			// For example, a pitch of 80 with -10 pending becomes 90 and is clamped to 85; only
			// the first-person camera tilts, and the third-person camera under it follows.
			currentCameraRotationX -= cameraRotationX;
			cameraRotationX = 0;
			currentCameraRotationX = Mathf.Clamp(currentCameraRotationX, -cameraRotationLimit, 
            cameraRotationLimit);

			cams[0].transform.localEulerAngles = new Vector3(currentCameraRotationX, 0, 0);
		}
	}
    void OnDisable()
    {
        // Turns the scene camera on whenever this component is disabled or destroyed.
        GameManager.instance.SetSceneCameraActive(true);
    }
}
