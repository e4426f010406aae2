/*
 * Asset holding one Vector3 shared across components, such as positions and velocities.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "SO/Vector3")]
public class Vector3Variable : ScriptableObject
{
    public Vector3 Value;
}
