/*
 * On a collision with anything outside layerIgnore, finds every collider within Radius. It damages
 * the IDamagable ones not tagged damageExclude, pushes their rigidbodies away from the center,
 * spawns the optional effect and destroys itself. The projectile's own object and colliders on
 * ignored layers are skipped.
 */
using UnityEngine;

public class ExplodingProjectile : MonoBehaviour
{
    [SerializeField] public FloatReference Radius;
    [SerializeField] public FloatReference Force;
    [SerializeField] public FloatReference Damage;
    [SerializeField] GameObject EffectPrefab;
    [SerializeField] string damageExclude;

    [SerializeField] LayerMask layerIgnore;

    
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Hits on the layers in layerIgnore do not explode.
        if(((1 << collision.gameObject.layer) & (int)layerIgnore) != 0)
        {
            return;
        }

        Collider2D[] collisions = Physics2D.OverlapCircleAll(transform.position, Radius.Value);
        for (int i = 0; i < collisions.Length; i++)
        {
            if (collisions[i].gameObject == gameObject)
                continue;


            if (((1 << collisions[i].gameObject.layer) & (int)layerIgnore) != 0)
            {
                continue;
            }

            var damagable = collisions[i].GetComponent<IDamagable>();
            if (damagable != null)
            {
                //excempt player
                if (!collisions[i].gameObject.CompareTag(damageExclude))
                {
                    // The ratio grows with distance: 1 at the center and 2 at the edge, so at half
                    // the radius with Damage 10 the hit deals 15.
                    var damageRatio = Vector2.Distance(collisions[i].transform.position, transform.position) / Radius.Value + 1;
                    damagable.Damage(damageRatio * Damage.Value);
                }
            }

            var rb = collisions[i].GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                if (rb.gameObject.CompareTag("Player"))
                {
                    // Zeroes the player's vertical speed first, so the blast starts from no rise
                    // or fall.
                    rb.velocity = new Vector2(rb.velocity.x, 0);
                }

                Vector2 directionVector = (collisions[i].transform.position - transform.position);
                // Dividing by distance pushes closer bodies harder: Force 100 at distance 2 gives
                // a push of 50.
                rb.AddForce(directionVector.normalized * (Force.Value / directionVector.magnitude));
            }
        }

        if(EffectPrefab != null)
            Instantiate(EffectPrefab, transform.position, Quaternion.identity);

        Destroy(gameObject);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, Radius.Value);
    }
}
