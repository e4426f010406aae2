/*
 * Moves an enemy body along the x axis toward a shared target position. Each frame it casts a
 * short ray down to check for ground and pushes with a force only while grounded. While walking,
 * drag rises with the horizontal gap to the target, and it falls back to the drag read in Start
 * when airborne. Triggers carrying an IEnemyHint reshape the velocity and then add the hint's
 * force.
 */
using UnityEngine;

public class AiMovement : MonoBehaviour
{
    private Rigidbody2D rb;
    public Vector3Variable targetLocation;

    [SerializeField] private FloatReference speed;
    [SerializeField] private FloatReference preferedDistance;
    [SerializeField] private FloatReference drag;
    [SerializeField] private LayerMask groundLayers;
    [SerializeField] bool grounded = true;

    private float initialDrag;
    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        initialDrag = rb.drag;
    }

    // Update is called once per frame
    void Update()
    {
        grounded = Physics2D.Raycast(transform.position, Vector2.down, 1.5f, groundLayers);

        var distanceToTarget = Vector2.Distance(new Vector2(targetLocation.Value.x, 0), new Vector2(transform.position.x, 0));
        var direction = targetLocation.Value.x - transform.position.x > 0 ? 1 : -1;

        // Aims at a point preferedDistance short of the target on the near side: target x 10, own
        // x 2 and preferred 3 give walkdir 10 - 3 - 2 = 5.
        float walkdir = targetLocation.Value.x - preferedDistance.Value * direction - transform.position.x;
        if (Mathf.Abs(distanceToTarget) > 0.01f)
        {
            if (grounded)
            {
                rb.AddForce(new Vector2(walkdir * speed.Value, 0));
                rb.drag = initialDrag + (distanceToTarget / 10) * drag.Value;
            }
            else
            {
                rb.drag = initialDrag;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        var hint = collider.transform.GetComponent<IEnemyHint>();
        if (hint != null)
        {
            rb.velocity = hint.ProcessForce(rb.velocity);
            rb.AddForce(hint.ForceAdd(transform.position, rb.mass), hint.ForceMode());
        }
    }
}
