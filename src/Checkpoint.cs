/*
 * Holds a usable flag that Use clears for good.
 */
using UnityEngine;

public class Checkpoint : MonoBehaviour
{
    public bool usable = true;

    public void Use()
    {
        usable = false;
    }
}
