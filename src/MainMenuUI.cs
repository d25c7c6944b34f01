/*
 * Switches among three menu panels, keeping exactly one active, and loads the game scene that
 * matches the chosen player count. Start shows the main buttons. The panel methods and the scene
 * loaders are public so UI buttons can call them.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuUI : MonoBehaviour
{
    public GameObject Buttons1;
    public GameObject buttons2;
    public GameObject Instructions;

    // Start is called before the first frame update
    void Start()
    {
        SwitchToMainButtons();
    }

    public void SwitchToPlayButtons()
    {
        Buttons1.SetActive(false);
        buttons2.SetActive(true);
        Instructions.SetActive(false);
    }

    public void SwitchToMainButtons()
    {
        Buttons1.SetActive(true);
        buttons2.SetActive(false);
        Instructions.SetActive(false);
    }

    public void InstructionsSwitch()
    {
        Buttons1.SetActive(false);
        buttons2.SetActive(false);
        Instructions.SetActive(true);
    }


    public void TwoPlayer()
    {
        SceneManager.LoadScene("2PlayerGame");
        

        //Loads 2 Player Scene
    }

    public void ThreePlayer()
    {
        SceneManager.LoadScene("3PlayerGame");
        //Loads 3 Player Scene
    }

    public void FourPlayer()
    {
        SceneManager.LoadScene("4PlayerGame");
        //Loads 4 Player Scene
    }

    public void QuitApp()
    {
        Application.Quit();
    }

}
