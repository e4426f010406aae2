using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Menu buttons for starting the level and quitting.
/// </summary>
public class SceneManagerScript : MonoBehaviour
{
    public float onon;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnPlay()
    {
        // The scene name must match an entry in the build settings.
        SceneManager.LoadScene("Level_1");
    }

    public void OnExit()
    {
        Application.Quit();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
