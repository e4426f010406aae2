/*
 * Asset holding one float that several components read and write in common.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "SO/Float")]
public class FloatVariable : ScriptableObject
{
    public float Value;
}
