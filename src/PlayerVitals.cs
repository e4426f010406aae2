using UnityEngine;

/// <summary>
/// Player health, kept in a shared asset the UI reads.
/// </summary>
public class PlayerVitals : MonoBehaviour, IDamagable
{
    [SerializeField] FloatReference MaxHp;
    [SerializeField] FloatVariable hp;

    // Start is called before the first frame update
    void Start()
    {
        hp.Value = MaxHp.Value;
    }

    public void Damage(float value)
    {
        hp.Value -= value;

        // Strictly below zero, matching the UI's death check.
        if (hp.Value < 0)
        {
            Destroy(gameObject);
        }

    }
}
