/*
 * Loads the scene named Game when OnPlayClick is called, for example from a UI event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour {
    public void OnPlayClick()
    {
        SceneManager.LoadScene("Game");
    }
}
