/*
 * Switches to the TutorialScreen scene when StartGame is invoked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TitleScreen : MonoBehaviour
{
    public void StartGame() 
    {
        SceneManager.LoadScene("TutorialScreen"); 
    }
}
