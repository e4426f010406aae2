/*
 * Tracks an enemy's health, starting at MaxHp. Damage subtracts, and once hp drops below zero it
 * spawns each gore prefab at its matching offset under the DebrisCollector, then destroys the
 * enemy.
 */
using UnityEngine;

public class EnemyVitals : MonoBehaviour, IDamagable
{
    
    [SerializeField] FloatReference MaxHp;
    [SerializeField] float hp;

    [Header("Gore")]
    [SerializeField] GameObject[] prefabsToSpawn;
    /// <summary>
    /// Indexed alongside prefabsToSpawn, so it needs at least as many entries.
    /// </summary>
    [SerializeField] Vector3[] prefabPos;

    // Start is called before the first frame update
    void Start()
    {
        hp = MaxHp.Value;
    }

    
    public void Damage(float value)
    {
        hp -= value;

        if(hp < 0)
        {
            for (int i = 0; i < prefabsToSpawn.Length; i++)
            {
                Instantiate(prefabsToSpawn[i], transform.position + prefabPos[i], Quaternion.identity, FindAnyObjectByType<DebrisCollector>().transform);
            }
            Destroy(gameObject);
        }

    }
}
