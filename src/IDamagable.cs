using UnityEngine;

/// <summary>
/// Anything an explosion can hurt.
/// </summary>
public interface IDamagable
{
    void Damage(float value);
}
