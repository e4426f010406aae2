/*
 * Turret enemy that turns toward the shared player position and fires at random intervals between
 * mincool and maxcool. Update accumulates time. FixedUpdate rotates, starts the Shoot animation
 * timeToAnimate seconds before the shot, and on reaching randtime spawns a bullet pushed along its
 * facing, resets the timer and draws a new interval.
 */
using UnityEngine;

public class ShootingEnemyScript : MonoBehaviour
{
    public Vector3Variable PlayerPosition;
    [SerializeField] public GameObject myPlayer;

    public float rotSpeed;

    float cooldowntimer;

    public float mincool;
    public float maxcool;

    float randtime;

    public Transform ShootPoint;
    public Animator animator;
    public float timeToAnimate;

    public GameObject Bullet;
    public float BulletSpeed;

    // Start is called before the first frame update
    void Start()
    {
        randtime = Random.Range(mincool, maxcool);
    }

    // Update is called once per frame
    void Update()
    {
        cooldowntimer += Time.deltaTime;
    }

    private void FixedUpdate()
    {
        float angle = Mathf.Atan2(PlayerPosition.Value.y - transform.position.y, PlayerPosition.Value.x - transform.position.x) * Mathf.Rad2Deg;
        Quaternion rot = Quaternion.Euler(new Vector3(0, 0, angle));

        // Each step turns by at most rotSpeed times the step length, so aim lags a moving target.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, rot, rotSpeed * Time.deltaTime);

        Vector3 difference = PlayerPosition.Value - transform.position;
        float rotZ = Mathf.Atan2(difference.y, difference.x) * Mathf.Rad2Deg;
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

        // This holds on every step from the lead time until the shot, so the trigger is set
        // repeatedly: randtime 2 and timeToAnimate 0.5 set it from 1.5 seconds on.
        if(cooldowntimer >= randtime - timeToAnimate)
        {
            animator.SetTrigger("Shoot");
        }

        if(cooldowntimer >= randtime)
        {
            Instantiate(Bullet, ShootPoint.position, Quaternion.identity).GetComponent<Rigidbody2D>().AddForce(transform.right * BulletSpeed);
            cooldowntimer = 0;

            // A fresh interval each shot keeps the timing irregular.
            randtime = Random.Range(mincool, maxcool);
        }
    }
}
