/*
 * Runs one game scene: keeps a wood count saved in PlayerPrefs and shown as "x N", ends play by
 * disabling the spawner and showing the game-over popup, pauses by freezing time, and reloads
 * scenes from buttons.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public GameObject Spawner;
    public GameObject DarkPanel;
    public GameObject GameOverPopup;
    public Text WoodCountText;
    public int WoodCount;
    public GameObject PausePanel;

    bool _gameOver = false;

    void Start()
    {
        Instance = this;
        WoodCount = PlayerPrefs.GetInt("woodCount", 0);
        ShowWood();
    }

    public bool GameOver
    {
        get { return _gameOver; }
        set
        {
            // Only a change to true acts; setting false just clears the flag without hiding panels
            // or restarting the spawner.
            if (_gameOver != value)
            {
                _gameOver = value;
                if (_gameOver)
                {
                    // stop spawn
                    Spawner.SetActive(false);

                    // show DarkPanel & Game Over Popup
                    DarkPanel.SetActive(true);
                    GameOverPopup.SetActive(true);
                }
            }
        }
    }

    public void OnMenuClicked()
    {
        SceneManager.LoadScene("Menu");
    }
    public void OnPlayAgainClicked()
    {
        SceneManager.LoadScene("Game");
    }

    public void AddWood()
    {
        WoodCount++;
        // Saved on each pickup so the total survives scene reloads; Start reads it back.
        PlayerPrefs.SetInt("woodCount", WoodCount);
        ShowWood();
    }

    void ShowWood()
    {
        WoodCountText.text = "x " + WoodCount;
    }

    public void OnPauseClicked()
    {
        Time.timeScale = 0;
        DarkPanel.SetActive(true);
        PausePanel.SetActive(true);
    }

    public void OnPauseClosed()
    {
        Time.timeScale = 1;
    }

    void OnDestroy()
    {
        // Unloading while paused would otherwise leave the next scene frozen.
        Time.timeScale = 1;
    }
}
