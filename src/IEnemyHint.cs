using UnityEngine;

/// <summary>
/// A level marker that changes an enemy's motion when it walks in.
/// </summary>
public interface IEnemyHint
{
    Vector2 ForceAdd(Vector2 incomingPosition, float mass);
    ForceMode2D ForceMode();
    Vector3 ProcessForce(Vector3 input);
}
