/*
 * Aims a weapon at the mouse and fires projectiles on the left button during physics steps. Shots
 * draw from the shared bulletsleft asset and are spaced by startTimeBtwShots. An empty magazine or
 * an R press sets canShoot false and schedules Reload after ReloadTime, which refills and
 * re-enables firing. Update only latches the R press for FixedUpdate to consume.
 */
using UnityEngine;

public class HeadRotation : MonoBehaviour
{
    [SerializeField]
    public GameObject myPlayer;
    public Animator anim;
    public Vector3Variable velocity;

    public GameObject projectile;
    public ParticleSystem shootParticle;
    public Transform shotPoint;

    public Animator camAnim;

    private bool canShoot;
    private bool reloadPressed;
    private float timeBtwShots;
    public float ReloadTime;
    public float startTimeBtwShots;

    public FloatReference BulletSpeed;

    public FloatVariable bulletsleft;
    public FloatReference bulletsToReload;

    void Start()
    {
        canShoot = true;
        bulletsleft.Value = bulletsToReload.Value;
    }

    void Update()
    {
        // A key press lasts one frame, and a frame may pass with no physics step to see it.
        if (Input.GetKeyDown(KeyCode.R))
            reloadPressed = true;
    }

    void FixedUpdate()
    {
        Vector3 difference = Camera.main.ScreenToWorldPoint(Input.mousePosition) - transform.position;
        difference.Normalize();

        // Halves the mouse angle, so the head turns half as far as the cursor: a mouse straight
        // up, at 90 degrees, gives 45.
        float rotZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg / 2;
        transform.rotation = Quaternion.Euler(0.0f, 0.0f, rotZ);

        if (rotZ < -90 || rotZ > 90)
        {
            if (myPlayer.transform.eulerAngles.y == 0)
            {
                transform.localRotation = Quaternion.Euler(180, 0, -rotZ);
            }
            else if (myPlayer.transform.eulerAngles.y == 180)
            {
                transform.localRotation = Quaternion.Euler(180, 180, -rotZ);
            }
        }

        // Queues one Reload, when empty or on R, while none is under way.
        if (canShoot && (bulletsleft.Value <= 0 || Input.GetKeyDown(KeyCode.R) || reloadPressed))
        {
            Debug.Log("Reload");
            canShoot = false;
            // Invoke finds Reload by its name, so renaming the method stops reloads without a
            // compile error.
            Invoke("Reload", ReloadTime);
        }
        reloadPressed = false;

        if (timeBtwShots <= 0 && canShoot)
        {
            if (Input.GetMouseButton(0))
            {
                // The count drops before the shot and can reach zero, which queues the reload on
                // the next step.
                bulletsleft.Value -= 1;

                shootParticle.Play();

                // Adds the shared velocity to the launch force, so the shooter's motion carries
                // into the shot; the sum is applied once as a force on the new projectile.
                var prediction = transform.right * BulletSpeed.Value + velocity.Value;
                Instantiate(projectile, shotPoint.position, shotPoint.rotation).GetComponent<Rigidbody2D>().AddForce(prediction);

                timeBtwShots = startTimeBtwShots;
                anim.SetTrigger("Shoot");
            }
        }
        else
        {
            // The cooldown ticks down only while unexpired or while firing is blocked; in
            // FixedUpdate deltaTime is the fixed step length.
            timeBtwShots -= Time.deltaTime;
        }

    }

    void Reload()
    {
        Debug.Log("Reloading");
        bulletsleft.Value = bulletsToReload.Value;
        canShoot = true;
    }


}
