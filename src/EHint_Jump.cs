/*
 * Enemy hint that launches a touching body toward targetPosition with an impulse sized by the
 * body's distance from the hint, its mass and a multiplier. ProcessForce keeps only the z part, so
 * AiMovement clears planar velocity before adding the force.
 */
using UnityEngine;

public class EHint_Jump : MonoBehaviour, IEnemyHint
{
    [SerializeField] Transform targetPosition;
    [SerializeField] FloatReference forceMultiplyer;

    public Vector2 ForceAdd(Vector2 incomingPosition, float mass)
    {
        var direction = (incomingPosition - (Vector2)transform.position).normalized;
        Vector2 forceDir = targetPosition.position - transform.position;

        var force = Vector2.Distance(transform.position, incomingPosition) * mass * forceMultiplyer.Value;

        Debug.Log(direction + "<= direction/forceDir => " + forceDir);
        // Pushes only when the body arrives from the side opposite the target; otherwise a zero
        // vector adds nothing.
        if (forceDir.x < 0 && direction.x > 0)
        {
            return forceDir.normalized * force;
        }
        else if(forceDir.x > 0 && direction.x < 0)
        {
            return forceDir.normalized * force;
        }

        return new Vector2();
    }

    public ForceMode2D ForceMode()
    {
        return ForceMode2D.Impulse;
    }

    public Vector3 ProcessForce(Vector3 input)
    {
        return new Vector3(0, 0, input.z);
    }
}
