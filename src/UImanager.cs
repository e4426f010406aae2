/*
 * Refreshes the health and fuel bars each frame from FloatReferences. Each label shows the current
 * value truncated to an integer over the maximum, and each fill shows their ratio. Health below
 * zero shows the dead panel; Respawn hides it and reloads Level_1.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UImanager : MonoBehaviour
{
    [Header("Dysplay refs: \n\r")]
    [SerializeField] private Image hpFill;
    [SerializeField] private TMP_Text hpCount;

    [SerializeField] private Image fuelFill;
    [SerializeField] private TMP_Text fuelCount;
    [Space(20)]

    public GameObject dead;

    
    [Header("Variable refs: \n\r")]
    [SerializeField] FloatReference HP_max;
    [SerializeField] FloatReference HP_current;

    [SerializeField] FloatReference Fuel_max;
    [SerializeField] FloatReference Fuel_current;

    
    private void Update()
    {
        hpCount.text = ((int)HP_current.Value) + " / "+HP_max.Value.ToString();
        // Image fillAmount is clamped to 0..1, so 50 of 100 gives 0.5 and negative health shows
        // empty.
        hpFill.fillAmount = HP_current.Value / HP_max.Value;

        fuelCount.text = ((int)Fuel_current.Value) + " / "+Fuel_max.Value.ToString();
        fuelFill.fillAmount = Fuel_current.Value / Fuel_max.Value;

        if (HP_current.Value < 0)
        {
            dead.SetActive(true);
        }
    }

    public void Respawn()
    {
        dead.SetActive(false);
        SceneManager.LoadScene("Level_1");
    }
    public void Quit()
    {
        Application.Quit();
    }
}
