/*
 * Plays a one-off effect. At Start it may set a random clip on the first source, then gives every
 * source a random pitch from 0.8 to 1.2 and plays it. Update adds elapsed time and destroys the
 * object once it passes timeAlive.
 */
using UnityEngine;

public class EffectControll : MonoBehaviour
{
    [SerializeField] FloatReference timeAlive;
    [SerializeField] AudioSource[] audioSources;
    [SerializeField] AudioClip[] audioClips;
    [SerializeField] bool useRandomAudio;

    private float timeDone;

    private void Start()
    {
        if (useRandomAudio)
        {
            // Only the first source gets the random clip, so audioSources needs an entry whenever
            // useRandomAudio is set.
            audioSources[0].clip = audioClips[Random.Range(0, audioClips.Length)];
        }
        foreach(var audioSource in audioSources)
        {
            audioSource.pitch = Random.Range(0.8f, 1.2f);
            audioSource.Play();
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        timeDone += Time.deltaTime;
        if ( timeDone > timeAlive.Value)
        {
            Destroy(gameObject);
        }

    }
}
