/*
 * Plays the game through command strings given to the host and through single engine frames, then
 * checks what the scenes show and what is saved. The constructor clears saved preferences and
 * starts the host for each test. Helpers read components and labels from the loaded scene, place
 * enemy prefabs at chosen points and start a score submission on the leaderboard. Many checks
 * hinge on counts of frames or waits, so timings are asserted as narrow ranges or as before/after
 * pairs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in keeps static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One test a job, through the scenes that the example host builds, from a clean state each.</summary>
public class GameTests
{
    public GameTests()
    {
        // Clearing before the host starts means no best score, name or player ID survives from an
        // earlier test, which is why the menu test can expect zeros at once.
        PlayerPrefs.DeleteAll();
        Host.Start();
    }

    static T Find<T>() where T : Component => Object.FindObjectOfType<T>();
    /// <summary>
    /// Needs a loaded object of that name; in Unity GameObject.Find returns null otherwise, and the
    /// GetComponent call then throws.
    /// </summary>
    static string Shown(string name) => GameObject.Find(name).GetComponent<Text>().text;
    /// <summary>
    /// Reached through the bridge, so it only works once "play" has loaded the game scene.
    /// </summary>
    static ScoreSO Score => Find<Bridge_Controller>().scoreSO;
    static Player_Controller Player => Find<Player_Controller>();
    /// <summary>
    /// Unity's GameObject.Find skips inactive objects, so the hint counts as shown only while
    /// Noob_Text is active.
    /// </summary>
    static bool HintShown => GameObject.Find("Noob_Text") != null;

    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        // One frame after the load lets the new scene's startup code fill its labels before any
        // assertion reads them.
        Engine.Frame();
    }

    /// <summary>The score that the menu's leaderboard lists beside that name, or null.</summary>
    static string Listed(string name)
    {
        var board = Find<Player_Manager>();
        // Names and scores are paired by row index; row 0 holds the headers, e.g. "2. Ann" at
        // index 2 pairs with the scores line at index 2.
        var names = board.playerNames.text.Split('\n');
        int row = Array.FindIndex(names, n => n.EndsWith(". " + name));
        return row < 0 ? null : board.playerScores.text.Split('\n')[row];
    }

    static GameObject Place(GameObject prefab, float x, float y) => Object.Instantiate(prefab, new Vector3(x, y), Quaternion.identity);

    static void Post(int score)
    {
        // Entering the game first is what puts a LeaderBoard in the scene; the caller's later Load
        // runs the frames that carry the routine on.
        Host.Run("play");
        var board = Find<LeaderBoard>();
        board.StartCoroutine(board.SubmitScoreRoutine(score));
    }

    [Fact]
    public void MenuShowsTheLastScoreAndTheSavedBestAndPlayLoadsTheGame()
    {
        Assert.Equal("Score: 0", Shown("ScoreText"));
        Assert.Equal("High Score: 0", Shown("HighScoreText"));
        // The score goes on the menu's score object and the best into preferences, and the reload
        // must show both, so the menu reads them when it loads.
        Find<Menu_Controller>().scoreSO.score = 3;
        PlayerPrefs.SetInt("HighScore", 7);
        Load("MenuScene");
        Assert.Equal("Score: 3", Shown("ScoreText"));
        Assert.Equal("High Score: 7", Shown("HighScoreText"));
        Host.Run("play");
        Assert.Equal("GameScene", SceneManager.loaded);
    }

    [Fact]
    public void LeaderboardListsEachDevicesGuestHighestFirst()
    {
        var first = PlayerPrefs.GetString("PlayerID");
        Post(900);
        // Wiping preferences and reloading the menu makes a new PlayerID, so the second post comes
        // from a different guest.
        PlayerPrefs.DeleteAll();
        Load("MenuScene");
        var second = PlayerPrefs.GetString("PlayerID");
        Assert.NotEqual(first, second);
        Post(1000);
        Load("MenuScene");
        var names = Find<Player_Manager>().playerNames.text;
        // 1000 is posted after 900 yet listed first, so rows are ordered by score and not by
        // posting order.
        Assert.StartsWith($"Names\n1. {second}\n2. {first}\n", names);
        Assert.StartsWith("Scores\n1000\n900\n", Find<Player_Manager>().playerScores.text);
    }

    [Fact]
    public void AcceptedNameIsSavedAndListedAndAnEmptyOneIsRefused()
    {
        Assert.Equal("PlayerName", Find<Player_Manager>().playerNameInputfield.text);
        Host.Run("name Ann");
        Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName"));
        // A name command with no text must leave the saved name as it was.
        Host.Run("name");
        Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName"));
        Post(5);
        Load("MenuScene");
        Assert.Equal("5", Listed("Ann"));
        Assert.Equal("Ann", Find<Player_Manager>().playerNameInputfield.text);
    }

    [Fact]
    public void WavesComeOnTheirTimersAndGrowEveryTenthWave()
    {
        Host.Run("play");
        var ranged = new List<int>();
        var melee = new List<int>();
        var kinds = new HashSet<string>();
        // Ranged waves start at frame 1 and come about every 200 frames, so 1820 frames reach the
        // wave near frame 1801, where index 9 and index 10 share a frame: that wave brings two
        // ranged enemies, eleven in all.
        for (int frame = 1; frame <= 1820; frame++)
        {
            Engine.Frame();
            // Every enemy standing after a frame came in that frame: the ones before are taken away.
            foreach (var enemy in GameObject.all.Where(g => g.activeInHierarchy && g.tag == "Enemy"))
            {
                (enemy.GetComponent<Melee_Enemy>() != null ? melee : ranged).Add(frame);
                // The first MonoBehaviour's type name records the enemy kind, which the final
                // check compares as a sorted set.
                kinds.Add(enemy.GetComponents<MonoBehaviour>()[0].GetType().Name);
                // Destroying each enemy once it is recorded keeps the next frame's scan to new
                // arrivals only.
                Object.Destroy(enemy);
            }
        }
        Assert.Equal(1, ranged[0]);
        Assert.InRange(ranged[1] - ranged[0], 200, 201);
        Assert.Equal(11, ranged.Count);
        Assert.Equal(ranged[9], ranged[10]);
        Assert.InRange(melee[0], 100, 101);
        Assert.InRange(melee[1] - melee[0], 200, 201);
        Assert.Equal(new[] { "Arrow_Enemy", "Melee_Enemy", "Spell_Enemy" }, kinds.OrderBy(k => k));
    }

    [Fact]
    public void ThreeEnemiesOnTheBridgeEndTheRunAndPostTheBest()
    {
        // The best is 9 in preferences and in the score object while the run score is 4, so a post
        // of 9 proves the best is sent, not the last score.
        PlayerPrefs.SetInt("HighScore", 9);
        Host.Run("play");
        Score.highScore = 9;
        Score.score = 4;
        var bridge = Find<Bridge_Controller>();
        var hearts = new[] { bridge.life_3, bridge.life_2, bridge.life_1 };
        var enemies = new[] { bridge.MeleeEnemy, bridge.RangeEnemy, bridge.MagicEnemy };
        for (int i = 0; i < 3; i++)
        {
            // Each enemy placed at this bridge point is gone within three waits and breaks one
            // more heart, life_3 first, then life_2, then life_1.
            var enemy = Place(enemies[i], -8, -6.9f);
            Host.Run("wait 3");
            Assert.False(enemy.activeInHierarchy);
            Assert.Equal(hearts.Select((h, j) => j <= i ? "brokenHeart" : "heart"), hearts.Select(h => h.sprite.name));
        }
        // The third lost heart freezes time at once.
        Assert.Equal(0, Time.timeScale);
        // The game scene still holds after 45 waits and the menu is back after 10 more, which
        // brackets the delay before the return.
        Host.Run("wait 45");
        Assert.Equal("GameScene", SceneManager.loaded);
        Host.Run("wait 10");
        Assert.Equal("MenuScene", SceneManager.loaded);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("Score: 4", Shown("ScoreText"));
        // With no name saved, the leaderboard row uses the PlayerID.
        Assert.Equal("9", Listed(PlayerPrefs.GetString("PlayerID")));
    }

    [Fact]
    public void KillsRaiseTheScoreAndANewBestIsSaved()
    {
        Host.Run("play");
        // The player holds the hammer at the start, so clicking at the origin strikes this enemy;
        // with preferences empty, a score of 1 also becomes the saved best.
        Place(Find<Bridge_Controller>().MeleeEnemy, 0, -4.5f);
        Host.Run("click 0 0");
        Host.Run("wait 1");
        Assert.Equal("Score: 1", Shown("ScoreText"));
        Assert.Equal(1, PlayerPrefs.GetInt("HighScore"));
    }

    [Fact]
    public void AxisMovesThePlayerAndTheSpriteFacesThePointer()
    {
        Host.Run("play");
        var body = Player.GetComponent<Rigidbody2D>();
        Host.Run("right 10");
        Assert.True(Player.GetComponent<Animator>().GetBool("isRunning"));
        Assert.True(body.position.x > 1);
        Host.Run("left 20");
        Assert.True(body.position.x < -0.5f);
        Host.Run("wait 1");
        Assert.False(Player.GetComponent<Animator>().GetBool("isRunning"));
        // A pointer three units left leaves the sprite unflipped; three units right flips it.
        Host.Run($"mouse {body.position.x - 3} -6.5");
        Assert.False(Player.GetComponent<SpriteRenderer>().flipX);
        Host.Run($"mouse {body.position.x + 3} -6.5");
        Assert.True(Player.GetComponent<SpriteRenderer>().flipX);
    }

    [Fact]
    public void TabSpaceAndTheButtonCycleTheHeldWeaponWhichAimsAtThePointer()
    {
        Host.Run("play");
        var weapon = Find<Weapon_Controller>();
        // Every key cycles bow, staff, hammer from the hammer, and three presses bring it back, so
        // each key starts from the same weapon.
        foreach (var press in new[] { "tab", "space", "switch" })
            foreach (var sprite in new[] { "bow", "staff", "hammer" })
            {
                Host.Run(press);
                Assert.Equal(sprite, weapon.GetComponent<SpriteRenderer>().sprite.name);
            }
        Host.Run("mouse 0.8 0");
        Assert.Equal(270, weapon.transform.rotation.angle, 0.01);
        // Tab gives the bow and switch then the staff, so the click must fire a Spell.
        Host.Run("tab");
        Host.Run("switch");
        Host.Run("click 0.8 0");
        Assert.NotNull(GameObject.Find("Spell"));
    }

    [Fact]
    public void HammerKillsEveryEnemyInRangeAndWaitsHalfASecond()
    {
        Host.Run("play");
        var bridge = Find<Bridge_Controller>();
        // Both near enemies are within one unit of the origin and the far one is six away, so a
        // single swing kills exactly two and scores 2.
        var near = new[] { Place(bridge.MagicEnemy, 1, -4.5f), Place(bridge.RangeEnemy, -1, -4) };
        var far = Place(bridge.MeleeEnemy, 6, -5);
        Host.Run("click 0 0");
        Assert.All(near, e => Assert.False(e.activeInHierarchy));
        Assert.True(far.activeInHierarchy);
        Assert.Equal(2, Score.score);
        var next = Place(bridge.MeleeEnemy, -1, -3.5f);
        // A swing 10 waits after the last must do nothing, while one 24 waits after it kills,
        // which brackets the hammer's cooldown.
        Host.Run("wait 10");
        Host.Run("click 0 0");
        Assert.True(next.activeInHierarchy);
        Host.Run("wait 14");
        Host.Run("click 0 0");
        Assert.False(next.activeInHierarchy);
        Assert.Equal(3, Score.score);
    }

    [Theory]
    [InlineData("tab", "Arrow", 250)]
    [InlineData("switch", "Spell", 100)]
    public void ShotKillsItsOwnEnemyAndIsGoneAfterItsLifespan(string select, string shot, int lifeFrames)
    {
        Host.Run("play");
        var bridge = Find<Bridge_Controller>();
        // The bow is one press from the hammer and the staff two.
        for (int i = 0; i < (shot == "Arrow" ? 1 : 2); i++) Host.Run(select);
        var enemy = Place(shot == "Arrow" ? bridge.RangeEnemy : bridge.MagicEnemy, 0, 0);
        Host.Run("click 0 5");
        Assert.NotNull(GameObject.Find(shot));
        Host.Run("wait 20");
        Assert.False(enemy.activeInHierarchy);
        Assert.Contains(GameObject.all, g => g.activeInHierarchy && g.GetComponent<AudioSource>()?.lastPlayed?.name == "death");
        Assert.Null(GameObject.Find(shot));
        Assert.Equal(1, Score.score);
        // A shot aimed away from everything still exists 5 waits before its lifespan and is gone 5
        // after, e.g. 245 and 255 for an arrow.
        Host.Run("click 12 -6.5");
        Host.Run($"wait {lifeFrames - 5}");
        Assert.NotNull(GameObject.Find(shot));
        Host.Run("wait 10");
        Assert.Null(GameObject.Find(shot));
    }

    [Theory]
    [InlineData("Melee_Enemy", "Arrow", "Spell")]
    [InlineData("Arrow_Enemy", "Sword", "Spell")]
    [InlineData("Spell_Enemy", "Arrow", "Sword")]
    public void WrongHitsFlashTheEnemyAndBringTheHintWhileTheScoreIsLow(string kind, string afterThree, string afterFour)
    {
        Host.Run("play");
        var bridge = Find<Bridge_Controller>();
        var prefab = new[] { bridge.MeleeEnemy, bridge.RangeEnemy, bridge.MagicEnemy }.Single(p => p.name == kind);

        // The enemy stands away from the player, so only the helper's moves bring it into contact.
        var enemy = Place(prefab, -6, 3);
        Hit(enemy, afterThree);
        var flash = GameObject.all.Single(g => g.name == "Hit" && g.activeInHierarchy);
        Host.Run("wait 50");
        Assert.False(flash.activeInHierarchy);
        // With the first weapon the hint appears on the third wrong hit, with the second on the
        // fourth, and killing the enemy hides it.
        Hit(enemy, afterThree);
        Assert.False(HintShown);
        Hit(enemy, afterThree);
        Assert.True(HintShown);
        Kill(enemy);
        Assert.False(HintShown);

        enemy = Place(prefab, -6, 3);
        for (int i = 0; i < 3; i++) Hit(enemy, afterFour);
        Assert.False(HintShown);
        Hit(enemy, afterFour);
        Assert.True(HintShown);
        Kill(enemy);

        // At a score of 5, even four wrong hits bring no hint.
        Score.score = 5;
        enemy = Place(prefab, -6, 3);
        for (int i = 0; i < 4; i++) Hit(enemy, afterThree);
        Assert.False(HintShown);
    }

    /// <summary>A hit by the held weapon or by a shot of that tag, then the enemy is put back up.</summary>
    static void Hit(GameObject enemy, string weapon)
    {
        // A sword hit puts the enemy on the held weapon; any other hit spawns the player's
        // projectile on the enemy.
        if (weapon == "Sword")
            enemy.transform.position = Find<Weapon_Controller>().transform.position;
        else
            Object.Instantiate(weapon == "Arrow" ? Player.RangeProjectile : Player.SpellProjectile, enemy.transform.position, Quaternion.identity);
        Engine.Frame();
        // Moving the enemy back and running a frame ends the contact, so the next call counts as a
        // new hit.
        enemy.transform.position = new Vector3(-6, 3);
        Engine.Frame();
    }

    static void Kill(GameObject enemy)
    {
        if (enemy.GetComponent<Arrow_Enemy>() != null) Hit(enemy, "Arrow");
        else if (enemy.GetComponent<Spell_Enemy>() != null) Hit(enemy, "Spell");
        else
        {
            // The wait lets an earlier swing's cooldown pass before the enemy is placed on the
            // player's swing point and struck.
            Host.Run("wait 25");
            enemy.transform.position = Player.swingPos.position;
            Host.Run("click 0 0");
        }
        Assert.False(enemy.activeInHierarchy);
    }

    [Fact]
    public void RunStillEndsWhenTheScoreIsRefusedForAPlayerNeverSaved()
    {
        // Preferences are cleared after the host has started, so nothing about this player is
        // saved when the run ends.
        PlayerPrefs.DeleteAll();
        Host.Run("play");
        var bridge = Find<Bridge_Controller>();
        for (int i = 0; i < 3; i++)
        {
            Place(bridge.MeleeEnemy, -8, -6.9f);
            Host.Run("wait 3");
        }
        // Sixty waits are more than the 55 after which the other run had returned, and this run
        // must return too, with time running again.
        Host.Run("wait 60");
        Assert.Equal("MenuScene", SceneManager.loaded);
        Assert.Equal(1, Time.timeScale);
    }
}
