// The example host, the program's start: it does Unity's part for the game, building the two scenes'
// objects in code as the scene files would, and running frames on commands read from standard input.
using System;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Float parsing in the mouse and click commands, and the printed coordinates, then both use a dot
// as the decimal separator, whatever the machine's locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Host.Start();
Host.Print();
// Each line of standard input is one command, followed by a fresh print; the loop ends when input
// ends and ReadLine gives null.
for (string line; (line = Console.ReadLine()) != null;)
{
    Host.Run(line);
    Host.Print();
}

public static class Host
{
    /// <summary>
    /// The player, its weapon and its shots share PlayerLayer, which Start sets to ignore itself,
    /// so they never report collisions with one another.
    /// </summary>
    public const int PlayerLayer = 8, EnemyLayer = 9;

    /// <summary>Registers both scenes, which share one score asset, and loads the menu with time and input at rest.</summary>
    public static void Start()
    {
        // One asset is captured by both builders. Scenes are rebuilt from nothing on every load,
        // but this object lives on, so a score left by the game scene is still there for the menu.
        var scoreSO = new ScoreSO();
        SceneManager.builders["MenuScene"] = () => Menu(scoreSO);
        SceneManager.builders["GameScene"] = () => Game(scoreSO);
        Physics2D.IgnoreLayerCollision(PlayerLayer, PlayerLayer);
        Random.InitState(1);
        Time.timeScale = 1;
        Input.horizontal = 0;
        Input.mousePosition = new Vector3(0, 0);
        // LoadScene only records the name; the Frame below builds the menu, awakes it and runs its
        // Start.
        SceneManager.LoadScene("MenuScene");
        Engine.Frame();
    }

    /// <summary>Runs one typed command: each lasts one frame, but wait, left and right, which last N.</summary>
    public static void Run(string line)
    {
        // Splitting into at most two parts keeps the argument whole: click 3 4 gives rest "3 4",
        // which is not an int, so frames stays 1, while wait 30 gives 30 frames.
        var words = line.Trim().Split(' ', 2);
        var rest = words.Length > 1 ? words[1] : "";
        // A missing or non-numeric argument means one frame; zero or a negative count runs no
        // frame at all for wait, left and right.
        int frames = int.TryParse(rest, out var n) ? n : 1;
        switch (words[0])
        {
            case "left":
            case "right":
                // The axis is held for all N frames and zeroed after; the return skips the single
                // frame run at the end of Run.
                Input.horizontal = words[0] == "left" ? -1 : 1;
                Frames(frames);
                Input.horizontal = 0;
                return;
            case "wait":
                Frames(frames);
                return;
            case "tab":
                // Engine.Frame clears keysDown at the end of each frame, so the press is seen by
                // exactly the one frame run below.
                Input.keysDown.Add(KeyCode.Tab);
                break;
            case "space":
                Input.keysDown.Add(KeyCode.Space);
                break;
            case "mouse":
            case "click":
                // Needs two numbers after the command; fewer throw IndexOutOfRangeException, a
                // word that is not a number throws FormatException, and nothing here catches
                // either.
                var xy = rest.Split(' ').Select(float.Parse).ToArray();
                Input.mousePosition = new Vector3(xy[0], xy[1]);
                Input.mouseDown = words[0] == "click";
                break;
            case "switch":
                // With no such live object in the current scene, as for switch on the menu,
                // nothing is called but a frame still runs.
                Object.FindObjectOfType<Player_Controller>()?.SwitchWeapons();
                break;
            case "play":
                Object.FindObjectOfType<Menu_Controller>()?.Play();
                break;
            case "name":
                var manager = Object.FindObjectOfType<Player_Manager>();
                if (manager == null) break;
                manager.playerNameInputfield.text = rest;
                manager.SetPlayerName();
                break;
            default:
                Console.WriteLine("unknown command: " + line);
                return;
        }
        // Commands that leave the switch by break run exactly one frame here.
        Engine.Frame();
    }

    static void Frames(int count)
    {
        for (int i = 0; i < count; i++) Engine.Frame();
    }

    /// <summary>The screen: the scene's name, then each active object with its position and what it shows.</summary>
    public static void Print()
    {
        Console.WriteLine("== " + SceneManager.loaded);
        // Objects print in creation order; prefabs, their children, inactive objects and destroyed
        // ones fail activeInHierarchy and are left out.
        foreach (var shown in GameObject.all.Where(g => g.activeInHierarchy))
        {
            var at = shown.transform.position;
            var angle = shown.transform.rotation.angle;
            var shows = shown.GetComponents<Component>().Select(c => c.shown).Where(s => !string.IsNullOrEmpty(s));
            // An object at (0, -6.5) turned 90 degrees, whose only shown part is a sprite named
            // player, prints Player (0, -6.5) rot 90 player. Coordinates keep at most two
            // decimals, newlines in texts become slashes, and an object showing nothing loses its
            // trailing space.
            Console.WriteLine($"{shown.name} ({at.x:0.##}, {at.y:0.##}){(angle != 0 ? $" rot {angle:0}" : "")} {string.Join(" | ", shows).Replace("\n", " / ")}".TrimEnd());
        }
    }

    static GameObject Make(string name, float x = 0, float y = 0, GameObject parent = null)
    {
        var made = new GameObject(name);
        // The parent is set before the position, so x and y are offsets from the parent, or world
        // coordinates when there is none.
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y);
        return made;
    }

    static T Make<T>(string name, float x = 0, float y = 0, GameObject parent = null) where T : Component, new() =>
        Make(name, x, y, parent).AddComponent<T>();

    static Sprite Art(string name) => new Sprite { name = name };

    static AudioClip Clip(string name) => new AudioClip { name = name };

    static void Menu(ScoreSO scoreSO)
    {
        Make<Camera>("Main Camera");
        var menu = Make<Menu_Controller>("Menu");
        menu.scoreSO = scoreSO;
        menu.ScoreText = Make<Text>("ScoreText", -4, 4);
        menu.HighScoreText = Make<Text>("HighScoreText", 4, 4);
        var board = Make<Player_Manager>("Leaderboard");
        board.playerNames = Make<TextMeshProUGUI>("PlayerNames", -2, 0);
        board.playerScores = Make<TextMeshProUGUI>("PlayerScores", 2, 0);
        board.playerNameInputfield = Make<TMP_InputField>("PlayerNameInputField", 0, -4);
    }

    static void Game(ScoreSO scoreSO)
    {
        Make<Camera>("Main Camera");
        var heart = Art("heart");
        Image Life(string name, float x)
        {
            var life = Make<Image>(name, x, 9);
            life.sprite = heart;
            return life;
        }
        var bridge = Make<Bridge_Controller>("Bridge", 0.5f, -8);
        bridge.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(24, 1);
        bridge.life_1 = Life("life_1", -11);
        bridge.life_2 = Life("life_2", -10);
        bridge.life_3 = Life("life_3", -9);
        bridge.brokenHeart = Art("brokenHeart");
        bridge.ScoreText = Make<Text>("ScoreText", 10, 9);
        bridge.scoreSO = scoreSO;
        bridge.MeleeEnemy = Enemy<Melee_Enemy>("Melee_Enemy", scoreSO);
        bridge.RangeEnemy = Enemy<Arrow_Enemy>("Arrow_Enemy", scoreSO);
        bridge.MagicEnemy = Enemy<Spell_Enemy>("Spell_Enemy", scoreSO);
        bridge.leaderBoard = Make<LeaderBoard>("LeaderBoard");

        var player = Make("Player", 0, -6.5f);
        player.layer = PlayerLayer;
        player.AddComponent<Rigidbody2D>();
        player.AddComponent<SpriteRenderer>().sprite = Art("player");
        player.AddComponent<Animator>();
        player.AddComponent<AudioSource>();
        var controller = player.AddComponent<Player_Controller>();
        controller.speed = 300;
        controller.swingPos = Make("swingPos", 0, 1.5f, player).transform;
        controller.swingRange = 2;
        // 1 << 9 = 512, a mask that selects only colliders on the enemy layer.
        controller.enemies = 1 << EnemyLayer;
        controller.RangeProjectile = Shot("Arrow");
        controller.SpellProjectile = Shot("Spell");
        var hint = Make<Text>("Noob_Text", 0, 5);
        hint.text = "Each enemy dies only to its own weapon";
        controller.Noob_Text = hint.gameObject;
        controller.scoreSO = scoreSO;
        controller.BowAttack = Clip("bow");
        controller.SpellAttack = Clip("spell");
        controller.MeleeAttack = Clip("hammer");
        controller.SwitchWeapon = Clip("switch");
        controller.death = Clip("death");

        var weapon = Make<Weapon_Controller>("Weapon", 0.8f, 0, player);
        weapon.gameObject.tag = "Sword";
        weapon.gameObject.layer = PlayerLayer;
        weapon.gameObject.AddComponent<SpriteRenderer>();
        weapon.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, 0.4f);
        weapon.hammer = Art("hammer");
        weapon.bow = Art("bow");
        weapon.staff = Art("staff");
        controller.Weapons = weapon;
    }

    static GameObject Enemy<T>(string name, ScoreSO scoreSO) where T : MonoBehaviour, new()
    {
        var enemy = Make(name);
        // Clone copies tag, layer and activeSelf but not prefab, so each clone is live while this
        // original stays hidden and still.
        enemy.prefab = true;
        enemy.tag = "Enemy";
        enemy.layer = EnemyLayer;
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<BoxCollider2D>();
        enemy.AddComponent<AudioSource>();
        var hit = Make("Hit", 0, 0, enemy);
        hit.SetActive(false);
        // The three enemy scripts have the same fields and no common type.
        dynamic script = enemy.AddComponent<T>();
        script.speed = 200;
        script.scoreSO = scoreSO;
        script.death = Clip("death");
        script.child = hit;
        return enemy;
    }

    /// <summary>
    /// A projectile prefab whose name and tag are both the given word; on PlayerLayer it passes
    /// through the player and weapon without a collision.
    /// </summary>
    static GameObject Shot(string tag)
    {
        var shot = Make(tag);
        shot.prefab = true;
        shot.tag = tag;
        shot.layer = PlayerLayer;
        shot.AddComponent<Rigidbody2D>();
        shot.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
        shot.AddComponent<Projectile>();
        return shot;
    }
}
