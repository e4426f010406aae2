using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Touching the player loads the win scene.
/// </summary>
public class WinnScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            // The scene name must match an entry in the build settings.
            SceneManager.LoadScene("WinScene");
            Debug.Log("YOU WINNNNN");
        }
    }
}
