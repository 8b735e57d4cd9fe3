/*
 * Runs the game scene: it spawns ranged and magic waves and single melee enemies on separate
 * timers and speeds them up every ten waves. It also mirrors the score to the UI and keeps the
 * high score in PlayerPrefs. Each enemy that touches this object costs one of three lives. The
 * third lost life pauses the game, submits the high score through LeaderBoard and loads the menu.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Bridge_Controller : MonoBehaviour
{
    private int RandomEnemy;
    private int WavesSpawned;
    /// <summary>
    /// Spawn starts at zero, so the first ranged wave comes on the first frame, while Spawn_melee
    /// starts at 2, so the first melee enemy comes after two seconds.
    /// </summary>
    private float Spawn;
    private float maxSpawn;
    private float Spawn_melee;
    private float Spawn_melee_max;
    private int health=3;
    private float elapsedTime;
    /// <summary>
    /// The number of ranged or magic enemies in each wave.
    /// </summary>
    private float multipleSpawns=1;
    public Image life_1;
    public Image life_2;
    public Image life_3;
    public Sprite brokenHeart;
    public Text ScoreText;
    public ScoreSO scoreSO;
    public GameObject MeleeEnemy;
    public GameObject RangeEnemy;
    public GameObject MagicEnemy;
    public LeaderBoard leaderBoard;
    void Start()
    {
        scoreSO.score=0;
        maxSpawn=4;
        Spawn_melee_max=4;
        Spawn_melee=2;
        elapsedTime=0;
    }

    // Update is called once per frame
    void Update()
    {
        ScoreText.text="Score: "+scoreSO.score.ToString();
        if (scoreSO.score > scoreSO.highScore)
        {
            scoreSO.highScore = scoreSO.score;
            PlayerPrefs.SetInt("HighScore", scoreSO.highScore);
        }
        elapsedTime+=Time.deltaTime;
        Spawn=Spawn-Time.deltaTime;
        Spawn_melee=Spawn_melee-Time.deltaTime;
        if(Spawn<0)
        {
            Spawn=maxSpawn;
            WavesSpawned++;
            // Waves 10, 20, 30 and so on each add one enemy per wave and cut both intervals by
            // 0.2. For example, after wave 10 the waves hold 2 enemies every 3.8 seconds.
            if(WavesSpawned%10==0)
            {
                multipleSpawns+=1;
                if(maxSpawn>0.5f)
                {
                    maxSpawn-=0.2f;
                }
                if(Spawn_melee_max>2)
                {
                    Spawn_melee_max-=0.2f;
                }
            }
            for(int x=0;x<multipleSpawns;x++)
            {
                // The integer overload excludes its upper bound, so only 2 or 3 come back, with
                // equal odds.
                RandomEnemy=Random.Range(2,4);
                switch(RandomEnemy)
                {
                    case 2:
                    Instantiate(RangeEnemy, new Vector3(Random.Range(-10.5f,11.5f),10,0), Quaternion.identity);
                    break;
                    case 3:
                    Instantiate(MagicEnemy, new Vector3(Random.Range(-10.5f,11.5f),10,0), Quaternion.identity);
                    break;
                }
            }

        }
        if(Spawn_melee<0)
        {
            Spawn_melee=Spawn_melee_max;
            Instantiate(MeleeEnemy, new Vector3(Random.Range(-10.5f,11.5f),10,0), Quaternion.identity);
        }
    }
    private void OnCollisionEnter2D(Collision2D col) 
    {
        // An enemy that reaches this object is removed without scoring and costs a life.
        if(col.gameObject.tag=="Enemy")
        {
            Destroy(col.gameObject);
            health-=1;
            // Hearts break from the last to the first: health 2 breaks life_3 and health 0 breaks
            // life_1.
            switch(health)
            {
                case 2:
                life_3.sprite=brokenHeart;
                break;

                case 1:
                life_2.sprite=brokenHeart;
                break;

                case 0:
                life_1.sprite=brokenHeart;
                if (scoreSO.score > PlayerPrefs.GetInt("HighScore", 0))
                {
                    scoreSO.highScore = scoreSO.score;
                    PlayerPrefs.SetInt("HighScore", scoreSO.highScore);
                }
                // Run as a coroutine so that the scene change waits for the score upload.
                StartCoroutine(DieRoutine());
                break;
            }
        }

     
}
private IEnumerator DieRoutine()
    {
        // With timeScale at 0, gameplay freezes, but WaitForSecondsRealtime still counts.
        // timeScale must be put back before loading, because it is global and carries into the
        // next scene.
        Time.timeScale = 0f;
        yield return new WaitForSecondsRealtime(1f);
        yield return leaderBoard.SubmitScoreRoutine(scoreSO.highScore);
        Time.timeScale = 1f;
        SceneManager.LoadScene("MenuScene");
    }
}
