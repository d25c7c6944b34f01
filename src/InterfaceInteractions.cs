/*
 * Keeps a menu selection for keyboard or gamepad navigation and offers scene changes and quit for
 * UI buttons. Each frame it stores the selected object, and if the selection becomes null it
 * selects the stored one again.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class InterfaceInteractions : MonoBehaviour
{

    public EventSystem ES;
    GameObject storedSelected;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // While the first selected object is current, nothing is stored, so a restore goes back to
        // the last other selection, or to null before there is one.
        if (ES.currentSelectedGameObject != ES.firstSelectedGameObject)
        {
            if (ES.currentSelectedGameObject == null)
            {
                ES.SetSelectedGameObject(storedSelected);
            }
            else
            {
                storedSelected = ES.currentSelectedGameObject;
            }
        }
    }

    public void GoToMainMenu()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void GoToGame()
    {

        SceneManager.LoadScene("Game");
    }

    public void GoToOptions()
    {
        SceneManager.LoadScene("Options");
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
