/*
 * Empty marker whose transform EnemyVitals finds as the parent for spawned gore.
 */
using UnityEngine;

public class DebrisCollector : MonoBehaviour
{
    
}
