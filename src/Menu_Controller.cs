using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Shows the last score and the saved best, and starts a new run.
/// </summary>
public class Menu_Controller : MonoBehaviour
{

    public Text ScoreText;
    public Text HighScoreText;
    public ScoreSO scoreSO;
    // Start is called before the first frame update
    void Start()
    {
        ScoreText.text="Score: "+scoreSO.score.ToString();
        // Reads PlayerPrefs rather than the asset, so the value survives restarts; it is 0 if
        // nothing was ever saved.
        HighScoreText.text="High Score: "+PlayerPrefs.GetInt("HighScore", 0).ToString();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void Play()
    {
        SceneManager.LoadScene("GameScene");
    }
}
