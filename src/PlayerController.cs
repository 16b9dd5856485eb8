using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;

// This script holds all the logic for player movement, jumping, drawing the laser and its charge, animations, audio, and particles

public class PlayerController : MonoBehaviour
{
    public static PlayerController instance { get; private set; }

    public float moveSpeed;
    public float jumpHeight;
    public float doubleJumpHeight;
    public Transform groundCheck;
    public float checkRadius;
    public LayerMask groundLayer;
    public Animator animator;
    public SpriteRenderer spriteRenderer;
    public GameObject lightning;
    public GameObject lightningLeft;
    public GameObject dust;
    public Slider chargeSlider;

    private InputAction move;
    private InputAction jump;
    private InputAction fire;
    private Rigidbody2D rb;
    /// <summary>
    /// coyoteTime is in seconds, counted down per physics step; jumpCount is set to 2 whenever
    /// grounded.
    /// </summary>
    private float coyoteTime = 2, jumpCount, coyoteTimeCounter;
    private float maxCharge = 3;
    private PlayerControls controls;
    private bool isFacingLeft;
    private Quaternion originalRotation;
    private float chargeAmount;
    private bool controlsEnabled;

    [Space(10)]
    public AudioSource jump1Sound;
    public AudioSource jump2Sound;
    public AudioSource laserSound;
    public AudioSource walkSound;

    private void Awake()
    {
        instance = this;
        // Access to player action map and their listed controls
        controls = new PlayerControls();
    }

    private void OnEnable()
    {
        EnableAllControls();
    }

    private void OnDisable()
    {
        // controls is made in Awake, but the input fields are assigned only in OnEnable, so they
        // exist if this object was ever enabled.
        if (controls != null) 
        {
            controls.Disable();
            controlsEnabled = false;
        }

        move.Disable();
        jump.Disable();
        fire.Disable();
    }
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        originalRotation = lightning.transform.rotation;
        chargeAmount = maxCharge;
    }

    void Update()
    {
        // Some logic for making sure the cursor hides when player is engaged with the controls
        if (controlsEnabled && Cursor.visible) Cursor.visible = false;
        else if (!controlsEnabled) Cursor.visible = true;

        // Clamped here while FixedUpdate keeps adding and subtracting.
        if (chargeAmount > maxCharge)
        {
            chargeAmount = maxCharge;
        }
        if (chargeAmount < 0f)
        {
            chargeAmount = 0f;
        }

        SetChargeUI(chargeAmount, maxCharge);
    }

    void FixedUpdate()
    {
        if (!fire.IsPressed())
        {
            // Not firing (recharging)
            chargeAmount += 0.05f;
            lightning.SetActive(false);
            lightningLeft.SetActive(false);
            laserSound.Stop();
            animator.SetBool("isShooting", false);
            lightning.transform.rotation = Quaternion.Slerp(lightning.transform.rotation, originalRotation, Time.deltaTime * 1000);
        }
        else
        {
            // Firing (draining charge & deactivating on depleted charge)
            chargeAmount -= 0.04f;
            // Firing visuals stop on empty but the shooting animation flag stays set until
            // release.
            if (chargeAmount <= 0f)
            {
                laserSound.Stop();
                lightningLeft.SetActive(false);
                lightning.SetActive(false);
            }
        }

        float horizontal = move.ReadValue<Vector2>().x;
        if (move.IsInProgress() && IsGrounded())
        {
            if (!walkSound.isPlaying) walkSound.Play();
        } else {
            walkSound.Stop();
            // Started every step the player is not walking on ground, so many timers stack; each
            // turns the dust off after 2 seconds.
            StartCoroutine(StopParticles());
        }

        if (horizontal < 0)
        {
            spriteRenderer.flipX = true;
            isFacingLeft = true;
        } else if (horizontal > 0) {
            spriteRenderer.flipX = false;
            isFacingLeft = false;
        }

        // Velocity is left alone while controls are disabled, so knockback or momentum from damage
        // is not overwritten.
        if (controls.Player.Move.enabled)
        {
            // Only the falling speed is capped; upward velocity passes through unchanged.
            float newYVelocity = ClampFallSpeed(rb.velocity.y);
            rb.velocity = new Vector2(moveSpeed * horizontal, newYVelocity);
        }

        animator.SetFloat("speed", Mathf.Abs(horizontal));

        SetJumpConditions();
    }

    // Logic for if the player is able to jump more times or in the air
    private void SetJumpConditions()
    {
        if (IsGrounded())
        {
            coyoteTimeCounter = coyoteTime;
            // Grounding restores two jumps and a full coyote window every physics step.
            jumpCount = 2;
        } else {
            coyoteTimeCounter -= Time.deltaTime;
        }
        if (jumpCount < 0) jumpCount = 0;
        if (coyoteTimeCounter < 0) coyoteTimeCounter = 0;
    }

    private bool CanJump() => coyoteTimeCounter > 0f || jumpCount > 0f;


    // This is what is being called by the new Unity Input System which is abstracted and allows
    // other methods to call on input actions more simplified
    private void Jump(InputAction.CallbackContext action)
    {
        // Decremented before the check, so a ground jump sees jumpCount 1 and takes the first
        // branch.
        jumpCount--;
        if (!CanJump()) return;
        // The first branch is a ground or coyote jump; the count was already spent above.
        if (coyoteTimeCounter > 0f && jumpCount > 0f)
        {
            coyoteTimeCounter = 0f;
            jump1Sound.Play();
            // AddForce gives an impulse on top of current velocity, including horizontal speed as
            // an x force.
            rb.AddForce(new Vector2(rb.velocity.x, jumpHeight));
        } else if (jumpCount > 0f) {
            if (jump1Sound.isPlaying) jump1Sound.Stop();
            jump2Sound.Play();

            coyoteTimeCounter = 0f;
            jumpCount--;
            rb.AddForce(new Vector2(0, doubleJumpHeight));
        }
    }
    private void Move(InputAction.CallbackContext action) 
    {
        dust.SetActive(true);
    }
    private bool CanFire() => chargeAmount > 0f;


    // Basically same as jump but for the lasers
    private void Fire(InputAction.CallbackContext action)
    {
        if (!CanFire()) return;
        laserSound.Play();

        if (!SpriteIsFlipped())
        {
            // The right-facing laser is used unless the sprite is flipped and the player faces
            // left.
            if (!LightningIsActive()) lightning.SetActive(true);
        } else {
            if (!LeftLightningIsActive()) lightningLeft.SetActive(true);
        }
        animator.SetBool("isShooting", true);
    }

    public void SetChargeUI(float chargeAmount, float maxCharge)
    {
        chargeSlider.value = chargeAmount;
        chargeSlider.maxValue = maxCharge;
    }

    private IEnumerator StopParticles()
    {
        yield return new WaitForSeconds(2);
        dust.SetActive(false);
    }

    // Basically a check to make sure that the player is grounded and can reset their jump
    public bool IsGrounded() => Physics2D.OverlapCircle(groundCheck.position, checkRadius, groundLayer);
    /// <summary>
    /// Both flipX and the stored facing must agree for the left laser to be used.
    /// </summary>
    private bool SpriteIsFlipped() => GetComponent<SpriteRenderer>().flipX && isFacingLeft;

    private bool LightningIsActive() => lightning.activeSelf;
    private bool LeftLightningIsActive() => lightningLeft.activeSelf;

    public void DisablePlayerMovement() => controls.Disable();
    public void EnableMovement() => controls.Enable();
    
    // Casting the player inputs to their independent variables and enabling them
    private void EnableAllControls()
    {
        controls.Enable();
        controlsEnabled = true;
        move = controls.Player.Move;
        move.Enable();
        // Handlers are added on every enable without removal, so re-enabling the object adds
        // duplicate subscriptions.
        move.performed += Move;
        
        jump = controls.Player.Jump;
        jump.Enable();
        jump.performed += Jump;
        
        fire = controls.Player.Fire;
        fire.Enable(); 
        fire.performed += Fire;
    }

    private float ClampFallSpeed(float initialYVelocity)
    {
        const float gravityLimit = -55f;
        // -55 is the fastest allowed fall speed in units per second.
        if (initialYVelocity < gravityLimit) return gravityLimit;
        else return initialYVelocity;
    }
}
