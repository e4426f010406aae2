/*
 * Empty marker; player triggers carrying it send the player back to the saved checkpoint.
 */
using UnityEngine;

public class DeathPoint : MonoBehaviour
{

}
