/*
 * Drives the player. Update reads horizontal input and handles jumps, dashes, the running
 * animation and facing, while FixedUpdate turns the input into horizontal velocity. Position is
 * published each frame to a shared Vector3Variable. It is reset from the checkpoint asset at start
 * and on touching a DeathPoint, and usable Checkpoint triggers overwrite that asset. Dash is a
 * coroutine that sets isDashing, which makes both updates skip input handling until it ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PlayerMovementt : MonoBehaviour
{
    //player move and death

    float horizontal;
    public float speed;
    public float jumpingPower;
    bool isFacingRight = true;

    bool canDash = true;
    bool isDashing;
    public float dashingPower = 24f;
    public float dashingTime = 0.2f;
    public float dashingCooldown = 1f;

    public Animator anim;
    public Transform playerFlip;

    [SerializeField] private Rigidbody2D rb;
    [SerializeField] private Transform groundCheck;
    [SerializeField] private LayerMask groundLayer;

    [SerializeField] Vector3Variable checkpoint;
    [SerializeField] public LayerMask chLayers;

    [SerializeField] public GameObject collider;

    [SerializeField] Vector3Variable location;
    // Start is called before the first frame update
    void Start()
    {
        // Starts at whatever position the checkpoint asset holds.
        transform.position = checkpoint.Value;
    }

    // Update is called once per frame
    void Update()
    {
        // Published before the dash check, so readers of the asset see the position even mid-dash.
        location.Value = transform.position;

        if(isDashing)
            return;

        horizontal = Input.GetAxisRaw("Horizontal");


        if (Input.GetButtonDown("Jump") && IsGrounded())
        {
            rb.velocity = new Vector2(rb.velocity.x, jumpingPower);
        }

        if (Input.GetButtonUp("Jump") && rb.velocity.y > 0f)
        {
            // Releasing Jump while rising halves upward speed for a shorter hop: 10 becomes 5.
            rb.velocity = new Vector2(rb.velocity.x, rb.velocity.y * 0.5f);
        }

        if (Input.GetKeyDown(KeyCode.LeftShift) && canDash)
        {
            StartCoroutine(Dash());
        }

        if(horizontal != 0)
        {
            anim.SetBool("IsRunning", true);
        }
        else
        {
            anim.SetBool("IsRunning", false);
        }

        if(horizontal != 0){
            // Only nonzero input turns the model, so facing holds when input stops; y 180 faces
            // left and 0 faces right.
            playerFlip.transform.rotation = Quaternion.Euler(playerFlip.transform.eulerAngles.x, (horizontal < 0)? 180 : 0, playerFlip.transform.eulerAngles.z);
        }
        
    }

    private void FixedUpdate() 
    {
        if(isDashing)
            return;

        // Keeps the vertical speed the physics produced, so gravity and jumps are untouched.
        rb.velocity = new Vector2(horizontal * speed, rb.velocity.y);
    }

    public bool IsGrounded()
    {
        return Physics2D.OverlapCircle(groundCheck.position, 0.2f, groundLayer);
    }

    public void OnTriggerEnter2D(Collider2D collider)
    {
        // Passes over triggers on the layers in chLayers.
        if (((1 << collider.gameObject.layer) & (int)chLayers) != 0)
        {
            return;
        }

        var touchedCheckpoint = collider.gameObject.GetComponent<Checkpoint>();
        if (touchedCheckpoint != null)
        {
            if(!touchedCheckpoint.usable)
                return;

            touchedCheckpoint.Use();
            // Saves the player's own position, not the checkpoint's, as the respawn point.
            checkpoint.Value = transform.position;
        }


        var deathPoint = collider.gameObject.GetComponent<DeathPoint>();
        if (deathPoint != null)
        {
            // Clears velocity so the respawned player does not keep its fall speed.
            rb.velocity = new Vector2();
            transform.position = checkpoint.Value;
        }
    }

    public IEnumerator Dash()
    {
        collider.GetComponent<Collider2D>().enabled = false;

        canDash = false;
        isDashing = true;
        float originalGravity = rb.gravityScale;
        rb.gravityScale = 0f;
        // Dashes the way the player faces: y rotation 0 is right, 180 is left.
        rb.velocity = new Vector2((playerFlip.eulerAngles.y == 180 ? -1 : 1) * dashingPower, 0f);
        yield return new WaitForSeconds(dashingTime);

        collider.GetComponent<Collider2D>().enabled = true;

        rb.gravityScale = originalGravity;
        isDashing = false;
        // canDash returns only after the cooldown that follows the dash, so dashes start at least
        // 0.2 + 1 = 1.2 seconds apart by default.
        yield return new WaitForSeconds(dashingCooldown);
        canDash = true;
    }

    
}
