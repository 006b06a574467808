using UnityEngine;
using UnityEngine.InputSystem;    // for keyboard input
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// The persistent player. Input is read in Update and applied in FixedUpdate, alongside dodging,
/// interaction pickups and the FPS cap toggle.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
    private static PlayerMovement instance;    // Instance of the player
    private InputSystem_Actions inputActions;  // Instance of the input system

    public float moveSpeed = 5f;               // Move Speed of the player
    public Animator animator;                  // Animator controller of each animation clip
    private Rigidbody2D rb;                    // Rigidbody of the player object
    public GameObject weaponHolder;            // Holder for weapons
    // Booleans
    private bool canInteract = true;           // Check if the player can try interactions yet
    public bool staircaseInteraction = true;  // Check if the player has interacted with a staircase yet
    
    // Input Variables
    private InputAction move;                  // Variable to hold movement control scheme
    private InputAction interact;              // Variable to hold interaction control scheme
    private InputAction look;                
    private InputAction dodge;
    private InputAction fpsToggle;
    [SerializeField] private Slider dashSlider;
    [SerializeField] private Image fillColor;
    
    // Movement variables
    public Vector2 moveInput;                  // Player movement axes
    public Vector2 lookInput;
    // Dodge variables
    private bool isDodging, isDodgePressed, dodgeCooldown;
    // Interact variables
    private bool isInteractPressed;
    private bool potionDrinking;
    // Weapon related variables
    private bool isHoldingWeapon;
    public GameObject activeWeapon;
    
    // FPS Toggle
    private enum FPSMode { Uncapped, FPS60, FPS30 };
    private FPSMode currentMode;

    void Awake()
    {
        // Singleton -- ensure one player in the scene --
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            // Destroy waits until the end of the frame, so the rest of Awake and OnEnable still
            // run on a duplicate.
            Destroy(gameObject);
        }
        // Created here because OnEnable, which runs after Awake, reads its actions.
        inputActions = new InputSystem_Actions();
        rb = GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Move and look have no callbacks; their values are polled in Update.
    /// </summary>
    void OnEnable()
    {
        move = inputActions.Player.Move;
        move.Enable();

        interact = inputActions.Player.Interact;
        interact.Enable();
        interact.started += Interact;

        look = inputActions.Player.Look;
        look.Enable();

        dodge = inputActions.Player.Dodge;
        dodge.Enable();
        dodge.performed += CheckDodgeValidity;
        
        fpsToggle = inputActions.Player.FPSToggle;
        fpsToggle.Enable();
        fpsToggle.performed += OnToggleFPS;
    }

    void OnDisable()
    {
        move?.Disable();     // Valid accessor '?' is same as "if you are not null, do .Disable()"
        interact?.Disable();
        look?.Disable();
        dodge?.Disable();
//Prevent strange buggy behavior: unsubscribe from input actions
        if (dodge != null)
        {
            dodge.performed -= CheckDodgeValidity;     
        }
//-------------
        fpsToggle?.Disable();
//Prevent strange buggy behavior: unsubscribe from input actions
        if (fpsToggle != null)
        {
            fpsToggle.performed -= OnToggleFPS;
        }
//--------------
    }

    // Update: Called once per frame
    void Update()
    {
        // Polled every frame; FixedUpdate and PlayerRotate read these fields.
        moveInput = move.ReadValue<Vector2>();
        lookInput = look.ReadValue<Vector2>();
    }

    // FixedUpdate: Called once per physics step
    void FixedUpdate()
    {
        // Skipped during a dodge so MovePosition does not override the dodge impulse.
        if(!isDodging)
        {
            // Create velocity vector
            Vector2 motionVector = (moveSpeed * Time.fixedDeltaTime) * moveInput;

            // If input is detected, move.
            if(motionVector.sqrMagnitude > 0)
                animator.CrossFade("CyrusWalkingV2", 0);
            else
                animator.CrossFade("CyrusIdleV2", 0);
            
            rb.MovePosition(rb.position + motionVector);
        }
        // A dodge starts only once dodgeCooldown clears. Presses made before 0.9 s are wiped at
        // 321, but a press in the final 0.1 s stays pending and fires when the cooldown ends.
        if(isDodgePressed & !dodgeCooldown)
        {
            PerformDodge();
        }
    }

    private void CheckDodgeValidity(InputAction.CallbackContext context)
    {
        // Dodge presses made while paused are dropped.
        if (Time.timeScale == 0)   // Timescale == 0 when paused
        {
            return;
        }

        isDodgePressed = true;
    }
    /// <summary>
    /// Timeline: 0.3 s of dodge, then the stamina bar refills over 0.7 s, and a new dodge is
    /// allowed 1.0 s after the start.
    /// </summary>
    private void PerformDodge()
    {
        //Stamina depletion
        dashSlider.value = 0;
        fillColor.color = new Color32(255, 255, 255, 180);

        isDodging = true;
        animator.CrossFade("CyrusDodge", 0);
        
        // Direction depends on moveInput if it has any input during Dodge
        // otherwise dodge towards current facing direction
        Vector2 dodgeDir =  moveInput.sqrMagnitude > 0
                            ? moveInput.normalized
                            : new Vector2(Mathf.Sign(transform.localScale.x), 0);

        // Instead of performing Dodge via Time.fixedDeltaTime, use Rigidbody
        rb.linearVelocity = Vector2.zero;
        // The impulse is moveSpeed × 2.5, for example 12.5 at the default speed of 5.
        rb.AddForce(dodgeDir * (moveSpeed * 2.5f), ForceMode2D.Impulse);
        
        // Coroutine
        StartCoroutine(DodgeCooldown());
    }

    private IEnumerator DodgeCooldown()
    {
        dodgeCooldown = true;
        // Dodge time (in seconds)
        yield return new WaitForSeconds(0.3f);
        isDodging = false;
        StartCoroutine(StaminaCooldown());

        // Dodge cooldown (in seconds)
        yield return new WaitForSeconds(0.6f);
        isDodgePressed = false;

        //ResetCooldown
        yield return new WaitForSeconds(0.1f);
        dodgeCooldown = false;
        isDodging = false;
    }

    private IEnumerator StaminaCooldown()
    {
        float elapsedTime = 0f;
        float duration = 0.7f;

        while(elapsedTime < duration)
        {
            elapsedTime += Time.deltaTime;
            // Fills linearly from 0 to 1; Lerp clamps, so an overshoot on the last frame still
            // ends at 1.
            dashSlider.value = Mathf.Lerp(0f, 1f, elapsedTime / duration);
            yield return null;      // wait for next frame
        }

        dashSlider.value = 1;
        // Restores the ready colour only once the bar is full.
        fillColor.color = new Color32(255, 0, 12, 255);
    }
//----interactions & input related----
    private void Interact(InputAction.CallbackContext context)
    {
        // A press opens a 0.3 s window for OnTriggerStay2D to use; further presses are ignored
        // until ResetInteract runs.
        if (canInteract && !isInteractPressed)
        {
            canInteract = false;
            isInteractPressed = true;

            StartCoroutine(ResetInteract());
        }
    }

    private IEnumerator ResetInteract()
    {
        yield return new WaitForSeconds(0.3f);
        canInteract = true;
        isInteractPressed = false;
    }

    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.CompareTag("Weapon") && isInteractPressed)
        {
            // Using up the press keeps a second overlapping weapon from being taken in the same
            // window.
            isInteractPressed = false;

            // The held weapon is dropped first: it is unparented, its x scale is reset to 1, it is
            // set upright, and it becomes collidable again.
            if (isHoldingWeapon)
            {
                activeWeapon.transform.parent = null;

                // The player lives in the persistent scene, so the dropped weapon is moved into
                // the active scene and belongs to the level.
                SceneManager.MoveGameObjectToScene(activeWeapon, SceneManager.GetActiveScene());
                activeWeapon.transform.localScale = new Vector3(1, activeWeapon.transform.localScale.y, activeWeapon.transform.localScale.z);
                activeWeapon.transform.rotation = Quaternion.Euler(0, 0, 0);
                activeWeapon.GetComponent<BoxCollider2D>().enabled = true;
                
                activeWeapon.GetComponent<ConstructWeapon>().isHeld = false;
            }
            
            other.transform.position = weaponHolder.transform.position;
            other.transform.parent = transform;
            activeWeapon = other.gameObject;
            activeWeapon.GetComponent<BoxCollider2D>().enabled = false;
            // Only when the player faces right (scale x 1) is the weapon's x scale set to -1.
            if(transform.localScale.x == 1)
            {
                activeWeapon.transform.localScale = new Vector3(transform.localScale.x * -1, activeWeapon.transform.localScale.y, activeWeapon.transform.localScale.z);
            }
            
            activeWeapon.GetComponent<ConstructWeapon>().isHeld = true;
            isHoldingWeapon = true;
        }
        if (other.CompareTag("Staircase") && isInteractPressed && staircaseInteraction)
        {
            // Basically, make sure that the player can't interact with the staircase a second time in the same scene
            // This is because both of the scripts we need are in a different GameObject.
            isInteractPressed = false;
            // Stays false until set again from outside, since the field is public.
            staircaseInteraction = false;
            GameObject.Find("RoomManager").GetComponent<SingletonManager>().LoadNewDungeon();
        }
        if (other.CompareTag("HealthPotion") && isInteractPressed && !potionDrinking)
        {
            // potionDrinking blocks a second potion for 1 s.
            potionDrinking = true;
            Destroy(other.gameObject);

            PlayerHealth playerHealthScript = gameObject.GetComponent<PlayerHealth>();
            // Heals 25, capped at 100. For example, 90 becomes 100.
            playerHealthScript.health += 25f;

            if (playerHealthScript.health > 100)
            {
                playerHealthScript.health = 100;
            }
            StartCoroutine(ResetPotionDrink());
        }
    }

    private IEnumerator ResetPotionDrink()
    {
        yield return new WaitForSeconds(1f);
        potionDrinking = false;
    }

//-------------

//-----FPS Display handling----
    private void OnToggleFPS(InputAction.CallbackContext context)
    {
        // currentMode starts at Uncapped, so the first press selects 60.
        currentMode = (FPSMode)(((int)currentMode + 1) % 3); // Uncapped → 60 → 30 → repeat

        switch (currentMode)
        {
            case FPSMode.Uncapped:
                // vSyncCount must be 0 for targetFrameRate to take effect; -1 uses the platform
                // default.
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = -1;
                break;
            case FPSMode.FPS60:
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 60;
                break;
            case FPSMode.FPS30:
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 30;
                break;
        }
    }
//-----------------------------
}
