/*
 * Toggles a pause state that shows either the battery display or the pause menu, and offers quit
 * and return-to-title actions; ShroombaController reads paused to freeze play.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuManager : MonoBehaviour
{
    public GameObject battery;
    public GameObject pauseMenu;
    public bool paused;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void PauseGame()
    {
        if(paused == true) 
        {
            battery.SetActive(true);
            pauseMenu.SetActive(false);
        }
        else 
        {
            battery.SetActive(false);
            pauseMenu.SetActive(true);
        }
        paused = !paused;
    }

    public void ResumeGame() 
    {
        battery.SetActive(true);
        pauseMenu.SetActive(false);
        // Flips rather than clears paused, so it gives false only when called while paused.
        paused = !paused;
    }


    public void QuitGame()
    {
        Application.Quit();
    }

    public void ReturnToMenu() 
    {
        SceneManager.LoadScene("TitleScreen");
    }
}
