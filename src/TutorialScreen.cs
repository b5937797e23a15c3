/*
 * Switches to the GameScene scene when StartGame is invoked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class TutorialScreen : MonoBehaviour
{
    public void StartGame() 
    {
        SceneManager.LoadScene("GameScene"); 
    }
}
