// The host's part, in the engine's place: loads the scene that the scripts look up, runs its frames
// and plays it from typed commands, one a line, printing what a player would see and hear.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

public static class Game
{
    /// <summary>
    /// Kept after Load so that Run, Click and Show can reach the scene's menus, texts and player
    /// without searching for them again.
    /// </summary>
    static GameManager gameManager;
    static CameraController cameraController;
    static GameObject startGameUI, gameOverUI, inGameUI, player;
    static TextMeshProUGUI[] texts;

    public static void Main()
    {
        Load();
        Console.WriteLine(Show());
        // Reads until the input ends (ReadLine gives null), echoing each command after "> " above
        // the state that Run returns.
        for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine("> " + line + "\n" + Run(line));
    }

    // The scene, with the serialized fields set as the inspector would and blank clips.
    public static void Load()
    {
        // Host.Clear drops every earlier object, the log, time and held keys and reseeds Random,
        // so each Load builds the same scene with the same random draws.
        Host.Clear();
        var assets = new GameObject("Prefabs"); // inactive, so its prefabs are not in play
        assets.SetActive(false);
        var bullet = Prefab("Bullet", 0.2f);
        Set(bullet.AddComponent<Bullet>(), "speed", 0.3f); // units per frame
        bullet.AddComponent<DestroyOutOfBounds>();
        var zombie = Prefab("Zombie", 1);
        zombie.GetComponent<Collider>().size = new Vector3(1, 2, 1);
        Set(zombie.AddComponent<Zombie>(), "hurtClip", new AudioClip());
        zombie.AddComponent<MoveToPlayer>();
        var gold = Prefab("Gold", 1);
        gold.AddComponent<PowerupController>();
        var pow = Prefab("Pow", 1);
        pow.AddComponent<PowerupController>();

        // Each prefab is tagged with its own name, which Show and the tests count by, and gets a
        // trigger box, so overlaps only send OnTriggerEnter and never push a body out.
        GameObject Prefab(string name, float size)
        {
            var prefab = new GameObject(name) { tag = name };
            prefab.transform.SetParent(assets.transform);
            var box = prefab.AddComponent<Collider>();
            box.isTrigger = true;
            box.size = new Vector3(size, size, size);
            return prefab;
        }

        startGameUI = new GameObject("Start Game UI");
        gameOverUI = new GameObject("Game Over UI");
        gameOverUI.SetActive(false);
        inGameUI = new GameObject("In Game UI");
        inGameUI.SetActive(false);
        // Show prints these labels in this order, and each starts with the text the game shows
        // before its first update.
        texts = new[] { ("Score Text", "Kills: 0"), ("Gold Text", "Golds: 0"), ("Text Time", "0"), ("Text Lives", "Lives: 3") }.Select(named =>
        {
            var label = new GameObject(named.Item1);
            label.transform.SetParent(inGameUI.transform);
            var text = label.AddComponent<TextMeshProUGUI>();
            text.text = named.Item2;
            return text;
        }).ToArray();
        // Set writes the private serialized fields by reflection, as the inspector would.
        gameManager = new GameObject("Game Manager").AddComponent<GameManager>();
        Set(gameManager, "gameOverUI", gameOverUI);
        Set(gameManager, "startGameUI", startGameUI);
        Set(gameManager, "inGameUI", inGameUI);
        Set(gameManager, "startGameSound", new AudioClip());

        var explosion = new GameObject("Particle Explosion");
        explosion.AddComponent<ParticleSystem>();
        player = new GameObject("Player");
        // The player's box is 2 high and the ground's top is at y 0, so at y 1 it already rests:
        // (1 + 2) / 2 - (1 - (-0.5)) = 0, with no push on the first frame.
        player.transform.position = new Vector3(0, 1, 0);
        var playerController = player.AddComponent<PlayerController>();
        Set(playerController, "playerSpeed", 6f);
        Set(playerController, "rotateSpeed", 180f); // degrees a second
        Set(playerController, "jumpForce", 5f);
        Set(playerController, "explosion", explosion);
        player.AddComponent<Rigidbody>();
        player.AddComponent<Collider>().size = new Vector3(1, 2, 1);
        var muzzle = new GameObject("Bullet Controller");
        muzzle.transform.SetParent(player.transform);
        // Given in world space before the player turns, this becomes a local offset of (0, 0, 1),
        // which then turns and moves with the player.
        muzzle.transform.position = new Vector3(0, 1, 1); // in front of the player's box
        muzzle.AddComponent<BulletController>();

        // The order of this array is the order in which CameraController's sources field receives
        // it.
        var sounds = new[] { "Start Sound", "Hit Sound", "Game Over Music", "Click Sound", "Menu Sound", "Sound 5",
            "Game Over Sound", "You Lose Sound", "Gold Sound", "Powerup Sound" }.Select(name => new GameObject(name)).ToArray();
        foreach (var source in sounds) source.AddComponent<AudioSource>();
        cameraController = new GameObject("Main Camera").AddComponent<CameraController>();
        Set(cameraController, "sources", sounds);
        Set(cameraController, "player", player);

        // SpawnManager sits on the bullet pooler's own object; the three pools hold 30 bullets, 20
        // zombies and 5 drops.
        Pooler("SpawnManager", 30, bullet).gameObject.AddComponent<SpawnManager>();
        Pooler("Zombie Pooler", 20, zombie);
        Pooler("Drop Pooler", 5, gold, pow);
        var ground = new GameObject("Ground") { tag = "Ground" };
        // The ground's top face lies at y 0 and it spans x and z from -24 to 24.
        ground.transform.position = new Vector3(0, -0.5f, 0);
        ground.AddComponent<Collider>().size = new Vector3(48, 1, 48);
        // AddComponent has already sent Awake and OnEnable; this first frame sends Start with
        // every field set and moves time to 0.02 s.
        Host.Frame();
    }

    static ObjectPooler Pooler(string name, int amount, params GameObject[] prefabs)
    {
        var pooler = new GameObject(name).AddComponent<ObjectPooler>();
        pooler.objectsToPool = prefabs;
        pooler.amountToPool = amount;
        return pooler;
    }

    /// <summary>
    /// Only instance fields that are not public and declared on the script's own type are found; a
    /// misspelt name gives null and SetValue then throws.
    /// </summary>
    static void Set(object script, string field, object value) =>
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);

    // start and restart click the menus' buttons; other lines hold keys (w a s d shift space click,
    // joined by +, or wait) for a number of frames, then let go of them.
    public static string Run(string line)
    {
        var words = line.Trim().ToLowerInvariant().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.SequenceEqual(new[] { "start" })) return Click(startGameUI, gameManager.startGame);
        if (words.SequenceEqual(new[] { "restart" })) return Click(gameOverUI, gameManager.restartGame);
        // "shift+w 50" gives the names shift and w, so LeftShift and W are held together for 50
        // frames; "wait" alone holds nothing for one frame.
        var names = words.FirstOrDefault()?.Split('+') ?? new string[0];
        var keys = names.Where(name => name != "wait").Select(Key).ToArray();
        int frames = 1;
        // An unknown key name maps to (KeyCode)(-1); a second word that is not a whole number, a
        // count below 1 or a third word also fall to the help text.
        if (words.Length == 0 || words.Length > 2 || keys.Contains((KeyCode)(-1)) || (words.Length == 2 && !int.TryParse(words[1], out frames)) || frames < 1)
            return "unknown command: try start, restart, wait 50, w 50, shift+w 50, a 25, d 25, s 10, space, click";
        for (int i = 0; i < frames; i++) Host.Frame(keys);
        // One more frame with nothing held, so a key is let go; "w 50" runs 51 frames while "wait
        // 50" runs 50.
        if (keys.Length > 0) Host.Frame();
        return Show();
    }

    static KeyCode Key(string name) => name switch
    {
        "w" => KeyCode.W, "a" => KeyCode.A, "s" => KeyCode.S, "d" => KeyCode.D,
        "shift" => KeyCode.LeftShift, "space" => KeyCode.Space, "click" => KeyCode.Mouse0, _ => (KeyCode)(-1),
    };

    static string Click(GameObject menu, Action button)
    {
        // A hidden menu's button can't be pressed, so a second "start" is refused and changes
        // nothing.
        if (!menu.activeInHierarchy) return "that button is not showing";
        // Played before the button's action, so the click's log entry comes ahead of what the
        // button starts.
        cameraController.playUIClickSound();
        button();
        return Show();
    }

    // The menu or texts on screen, the player, what is out, then what was heard, played and logged.
    public static string Show()
    {
        var screen = startGameUI.activeSelf ? "[start menu: start]" : gameOverUI.activeSelf ? "[GAME OVER: restart]" : "";
        if (inGameUI.activeSelf) screen += " " + string.Join(" | ", texts.Select(label => label.text));
        var facing = player.transform.rotation * Vector3.forward;
        // Atan2(x, z) measures clockwise from +z: facing (1, 0, 0) gives 90 and facing (-1, 0, 0)
        // gives -90, which + 360 and % 360 turn into 270.
        var heading = (Math.Round(Math.Atan2(facing.x, facing.z) * 180 / Math.PI) + 360) % 360;
        var state = string.Format("{0}\nt {1:F2} s, player at {2} heading {3}, bullets {4}\nzombies {5}\ngold {6}, pow {7}", screen.Trim(),
            Time.time, player.transform.position, heading, GameObject.FindGameObjectsWithTag("Bullet").Length, Out("Zombie"), Out("Gold"), Out("Pow"));
        // The log is emptied here, so each Show reports only what happened since the one before.
        var heard = string.Concat(Host.log.Select(entry => "\n  " + entry));
        Host.log.Clear();
        return state + heard;
    }

    static string Out(string tag)
    {
        var found = GameObject.FindGameObjectsWithTag(tag);
        // The count comes first, then each position, e.g. "2 (3.0, 1.0, -4.0) (0.5, 1.0, 7.0)".
        return found.Length + string.Concat(found.Select(o => " " + o.transform.position));
    }
}
