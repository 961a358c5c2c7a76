using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager gm;
    public Text UIScore;
    public GameObject victoryCanvas;

    private int score = 0;
    private GameObject golfball;
    private Vector3 respawnLoc;

    void Awake()
    {
        if (gm == null)
        {
            // Only the first instance claims the static; later ones keep running but never replace
            // it.
            gm = GetComponent<GameManager>();
        }
        if (victoryCanvas != null)
        {
            victoryCanvas.SetActive(false);
        }
        // find object with tag - golfball
        golfball = GameObject.FindGameObjectWithTag("GolfBall");
        // store object position to respawnloc
        respawnLoc = golfball.transform.position;
    }

    public void Victory(string levelToLoad)
    {
        // "Level 5" is treated as the last level; every other scene just loads the requested one.
        if (SceneManager.GetActiveScene().name != "Level 5")
        {
            SceneManager.LoadScene(levelToLoad);
        }
        else
        {
            // Freezing time pauses physics and WaitForSeconds coroutines until RestartLevel or
            // RestartGame sets it back to 1.
            Time.timeScale = 0;
            victoryCanvas.SetActive(true);
        }

    }

    public void Respawn()
    {
        Rigidbody2D rb = golfball.GetComponent<Rigidbody2D>();
        // put the ball back at the respawn pos
        golfball.transform.position = respawnLoc;

        // stop movement

        rb.velocity = Vector2.zero;

        // stop ball roattion
        rb.freezeRotation = true;
        rb.freezeRotation = false;

    }

    public void RestartLevel()
    {
        // Must come before the reload, or the new scene starts paused after a victory.
        Time.timeScale = 1;
        // reload the current level
        // restarts with scores reset
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    public void RestartGame()
    {
        // disable victory canvas
        victoryCanvas.SetActive(false);
        // reset Time
        Time.timeScale = 1;
        // reload level 1
        SceneManager.LoadScene("Level 1");
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    public void AddScore()
    {
        // add one to score
        score++;
        // update visuals
        UIScore.text = score.ToString();
    }
}
