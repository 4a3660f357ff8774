// The host's part, which Unity does for the scripts: builds the map and the level scenes in code,
// from the project's own classes with blank placeholder art, runs the frames, and turns typed
// lines into mouse presses, key presses and UI-button presses. No game rule lives here.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Layers 8 to 10 put towers, enemies and the new-wave marker in ClickEvent's hit mask. Layer 2
    /// is Unity's built-in Ignore Raycast layer, which each tower's range trigger gets.
    /// </summary>
    const int TowerLayer = 8, EnemyLayer = 9, NewWaveLayer = 10, IgnoreRaycastLayer = 2;
    static List<KeyValuePair<GameObject, System.Action>> buttons = new List<KeyValuePair<GameObject, System.Action>>();
    /// <summary>
    /// The map's three level entries, kept for State. Only BuildMap clears this list, so after a
    /// level loads it still holds the map's entries, and State reads them only while a MapManager
    /// is found.
    /// </summary>
    static List<LevelItems> entries = new List<LevelItems>();
    /// <summary>
    /// registered keeps a second Start from adding the scenes again. loaded is raised by either
    /// scene builder and lowered by Settle.
    /// </summary>
    static bool registered, loaded;

    public static void Main()
    {
        Start();
        System.Console.WriteLine(State());
        string line;
        // Reading stops at the end of input or once Host.quit is raised. The state is printed
        // after the first load and after every command.
        while (!Host.quit && (line = System.Console.ReadLine()) != null)
        {
            Do(line);
            System.Console.WriteLine(State());
        }
    }

    // Registers the map as scene 0 and the levels as scenes 1 to 3, then loads the map.
    public static void Start()
    {
        if (!registered)
        {
            Host.Scene("Map", BuildMap);
            for (int n = 1; n <= 3; n++)
                Host.Scene("Level" + n, BuildLevel);
            registered = true;
        }
        Host.Load(0);
        Settle();
    }

    // Runs the first frame of a scene just loaded, so that its Start messages have run.
    static void Settle()
    {
        // loaded is true only if a builder ran since the last Settle, that is, only if the command
        // loaded a scene. Clearing it afterwards keeps later commands from running that extra
        // frame again.
        if (loaded)
            Host.Frame();
        loaded = false;
    }

    public static void Do(string line)
    {
        // Runs of spaces count as one separator, so a blank or all-space line does nothing.
        string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return;
        // Each word after the command is read as an invariant-culture number, or 0 where it does
        // not parse. Four zeros are appended so that n[0] to n[3] always exist: "drag 100 200"
        // gives {100, 200, 0, 0, 0, 0} and drags to (0, 0).
        float[] n = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0).Concat(new float[4]).ToArray();
        // The same words rejoined with single spaces, so that a two-word button name such as
        // "level 1" still matches.
        string rest = string.Join(" ", words.Skip(1));
        switch (words[0])
        {
            case "click":
                // Press and release fall in separate frames, so the scripts see the button held
                // for one frame and released in the next.
                Host.Mouse(n[0], n[1], true);
                Host.Frame();
                Host.Mouse(n[0], n[1], false);
                Host.Frame();
                break;
            case "drag":
                // The press is seen at the start point for one frame. The pointer then moves to
                // the end point and stays pressed for half a second (30 frames) before the
                // release.
                Host.Mouse(n[0], n[1], true);
                Host.Frame();
                Host.Mouse(n[2], n[3], true);
                Wait(0.5f);
                Host.Mouse(n[2], n[3], false);
                Host.Frame();
                break;
            case "escape":
                Host.Key(KeyCode.Escape);
                Host.Frame();
                break;
            case "wait":
                Wait(n[0]);
                break;
            case "button":
                // Several panels each own a "restart" and a "quit", so the match also needs the
                // object to be active in the hierarchy; only the one on the shown panel is taken.
                // With no match, FirstOrDefault yields a pair whose Key is null.
                var button = buttons.FirstOrDefault(b => b.Key.name == "button " + rest && b.Key.activeInHierarchy);
                if (button.Key == null)
                    System.Console.WriteLine("No button " + rest + " is shown");
                else
                    button.Value();
                Host.Frame();
                break;
            default:
                System.Console.WriteLine("Commands: click X Y, drag X1 Y1 X2 Y2, escape, wait S, button NAME");
                break;
        }
        // Every command ends here, so a scene loaded by any of them gets its first frame before
        // the state is printed.
        Settle();
    }

    // Seconds at the normal game speed.
    static void Wait(float seconds)
    {
        // Frames are counted at 60 per second and rounded to the nearest whole frame: wait 0.5
        // runs 30 frames, and wait 0.005 runs none because 0.3 rounds to 0.
        for (int i = 0; i < System.Math.Round(seconds * 60); i++)
            Host.Frame();
    }

    /// <summary>
    /// Builds the text printed after each command. It gives the scene, then the map's lines while a
    /// MapManager is found or the level's lines while a UIManager is found, then the shown buttons
    /// and the clickable objects with the screen X and Y that click and drag take.
    /// </summary>
    public static string State()
    {
        var lines = new List<string> { "Scene " + Host.scene };
        var map = Object.FindObjectOfType<MapManager>();
        if (map != null)
        {
            lines.Add("Map: mainBg " + Shown(map.mainBg));
            foreach (var entry in entries)
                lines.Add("Level" + entry._index + " entry: lock " + Shown(entry.lockObj) + ", loading " + Shown(entry._loading));
        }
        var ui = Object.FindObjectOfType<UIManager>();
        if (ui != null)
        {
            lines.Add("coins " + ui.coinText.text + ", life " + ui.lifeText.text + ", wave " + ui.waveText.text + ", remaining enemies " + GameManager._instance.remainEnemy + ", camera at " + (Vector2)Camera.main.transform.position);
            // Enemy templates sit under the hidden Prefabs object, so they are not active in the
            // hierarchy and the tag search skips them. The life check leaves out enemies whose
            // life is 0 or below.
            foreach (var enemy in GameObject.FindGameObjectsWithTag("Enemy").Concat(GameObject.FindGameObjectsWithTag("FlyEnemy")))
                if (enemy.GetComponent<EnemyHealth>().currentLife > 0)
                    lines.Add(enemy.name + " at " + (Vector2)enemy.transform.position + ", life " + enemy.GetComponent<EnemyHealth>().currentLife);
            // Built towers and empty spots share the Tower tag, so an open menu on either is
            // reported.
            foreach (var tower in GameObject.FindGameObjectsWithTag("Tower"))
                if (tower.GetComponent<TowerPlace>().buildingInterface.activeSelf)
                    lines.Add("menu of " + tower.name + " open");
            if (ui.towerInfoPanel.activeSelf)
                lines.Add("tower info: " + ui.towerIcon.sprite.name + ", " + ui.towername.text + ", attack " + ui.towerAttackValue.text + ", cooldown " + ui.towerCooldownValue.text + ", range " + ui.towerRangeValue.text);
            if (ui.characterInfoPanel.activeSelf)
                lines.Add("enemy info: " + ui.characterIcon.sprite.name + ", " + ui.characterName.text + ", attack " + ui.characterAttackValue.text + ", shield " + ui.characterShieldValue.text + ", speed " + ui.characterSpeedValue.text);
            foreach (var panel in new[] { ui.pausePanel, ui.gameOverPanel, ui.levelClearPanel })
                if (panel.activeSelf)
                    lines.Add(panel.name + " panel shown");
        }
        // Substring(7) drops the seven characters of "button ", so the names printed are the ones
        // the button command takes.
        lines.Add("buttons: " + string.Join(", ", buttons.Where(b => b.Key.activeInHierarchy).Select(b => b.Key.name.Substring(7))));
        var clickable = new List<string>();
        foreach (string tag in new[] { "Tower", "Enemy", "FlyEnemy", "NewWave", "ActionIcon" })
            foreach (var g in GameObject.FindGameObjectsWithTag(tag))
            {
                Vector3 point = Camera.main.WorldToScreenPoint(g.transform.position);
                var image = g.GetComponent<Image>();
                // Positions are truncated to whole pixels. The sprite name is added only for
                // objects that carry an Image.
                clickable.Add(g.name + (image != null ? " [" + image.sprite.name + "]" : "") + " " + (int)point.x + " " + (int)point.y);
            }
        lines.Add("clickable: " + string.Join("; ", clickable));
        return string.Join("\n", lines);
    }

    static string Shown(GameObject g)
    {
        // Looks at activeSelf only, so an object under a hidden parent still reads as shown.
        return g.activeSelf ? "shown" : "hidden";
    }

    static GameObject New(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var g = new GameObject(name);
        if (parent != null)
            g.transform.parent = parent.transform;
        // A child is placed at its parent's position plus (x, y), and a root at (x, y). The parent
        // is set first, so the stub Transform stores (x, y) as the child's offset and the child
        // follows its parent when the parent is copied and moved.
        g.transform.position = (parent != null ? parent.transform.position : Vector3.zero) + new Vector3(x, y);
        return g;
    }

    static GameObject Hidden(string name, GameObject parent = null, float x = 0, float y = 0)
    {
        var g = New(name, parent, x, y);
        g.SetActive(false);
        return g;
    }

    static Text Label(string name, GameObject parent = null)
    {
        return New(name, parent).AddComponent<Text>();
    }

    static Sprite Art(string name)
    {
        // A blank sprite that carries only a name, which State prints.
        return new Sprite { name = name };
    }

    static void Button(GameObject parent, string name, System.Action press)
    {
        // Nothing is drawn or clicked here; the button command calls the action directly.
        buttons.Add(new KeyValuePair<GameObject, System.Action>(New("button " + name, parent), press));
    }

    static void Collider(GameObject g, float radius, bool isTrigger)
    {
        var collider = g.AddComponent<CircleCollider2D>();
        collider.radius = radius;
        collider.isTrigger = isTrigger;
    }

    static void Audio()
    {
        var audio = New("AudioManager");
        // The AudioSource sits on the same object because PlayButton looks it up there with
        // GetComponent.
        audio.AddComponent<AudioSource>();
        audio.AddComponent<AudioManager>().buttonClip = new AudioClip { name = "button" };
    }

    static void BuildMap()
    {
        loaded = true;
        buttons.Clear();
        entries.Clear();
        Audio();
        var map = New("Map").AddComponent<MapManager>();
        map.mainBg = New("mainBg");
        // "open" and "more" hang under mainBg and show only while it is active. "close" and the
        // level buttons have no parent, so they are always listed.
        Button(map.mainBg, "open", map.OpenMap);
        Button(map.mainBg, "more", map.MoreGame);
        Button(null, "close", map.CloseMap);
        for (int i = 1; i <= 3; i++)
        {
            var entry = New("Level" + i).AddComponent<LevelItems>();
            // Entries 1 to 3 share their numbers with the scenes Level1 to Level3, which Start
            // registers at indices 1 to 3.
            entry._index = i;
            entry.lockObj = New("lock", entry.gameObject);
            entry._loading = Hidden("loading", entry.gameObject);
            entries.Add(entry);
            Button(null, "level " + i, entry.LoadLevel);
        }
    }

    // Every level shares one layout: a path from the left edge down, right, up and out at the
    // right edge, with two tower spots inside its bends.
    static void BuildLevel()
    {
        loaded = true;
        buttons.Clear();
        // A hidden root for templates. Its children are not active in the hierarchy, so their
        // behaviours get no Awake or OnEnable and the tag searches skip them. A copy made by
        // Instantiate is put at the root and so becomes active.
        var prefabs = Hidden("Prefabs");
        GameObject smoke = New("Smoke", prefabs), explosion = New("Explosion", prefabs);
        var coin = New("Coin", prefabs).AddComponent<Coin>();
        coin.coinText = coin.gameObject.AddComponent<Text>();

        var game = New("GameManager").AddComponent<GameManager>();
        game.coinForLevel = 100;
        game.coinBonusForNextWave = 10;
        game.coinObj = coin.gameObject;
        game.maxTowerLife = 4;
        game.gamesPerInterstitial = 1;

        var ui = New("UI").AddComponent<UIManager>();
        ui.coinText = Label("coins", ui.gameObject);
        ui.lifeText = Label("life", ui.gameObject);
        ui.waveText = Label("wave", ui.gameObject);
        ui.towerInfoPanel = Hidden("tower info", ui.gameObject);
        ui.towerIcon = New("icon", ui.towerInfoPanel).AddComponent<Image>();
        ui.towername = Label("name", ui.towerInfoPanel);
        ui.towerAttackValue = Label("attack", ui.towerInfoPanel);
        ui.towerCooldownValue = Label("cooldown", ui.towerInfoPanel);
        ui.towerRangeValue = Label("range", ui.towerInfoPanel);
        ui.characterInfoPanel = Hidden("enemy info", ui.gameObject);
        ui.characterIcon = New("icon", ui.characterInfoPanel).AddComponent<Image>();
        ui.characterName = Label("name", ui.characterInfoPanel);
        ui.characterAttackValue = Label("attack", ui.characterInfoPanel);
        ui.characterShieldValue = Label("shield", ui.characterInfoPanel);
        ui.characterSpeedValue = Label("speed", ui.characterInfoPanel);
        ui.pausePanel = Hidden("pause", ui.gameObject);
        ui.gameOverPanel = Hidden("game over", ui.gameObject);
        ui.levelClearPanel = Hidden("clear", ui.gameObject);
        // The order lines up with the _id values given below: bomb tower 0, blade tower 1, walker
        // 0, flyer 1.
        ui.towerIconList = new[] { Art("bomb tower icon"), Art("blade tower icon") };
        ui.enemyIconList = new[] { Art("walker icon"), Art("flyer icon") };
        Button(ui.gameObject, "pause", ui.PauseGame);
        Button(ui.pausePanel, "resume", ui.ResumeGame);
        // Each of the three panels gets its own restart and quit under the same names; the button
        // command takes the one whose panel is shown.
        foreach (var panel in new[] { ui.pausePanel, ui.gameOverPanel, ui.levelClearPanel })
        {
            Button(panel, "restart", ui.Restart);
            Button(panel, "quit", ui.Quit);
        }
        Button(ui.levelClearPanel, "next", ui.NextLevel);

        Audio();
        var camera = New("Main Camera", null, 0, 0);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<CameraControl>();
        New("EventSystem").AddComponent<EventSystem>();
        // The mask sets bits 8, 9 and 10: 256 + 512 + 1024 = 1792.
        New("ClickEvent").AddComponent<ClickEvent>().hitObject = 1 << TowerLayer | 1 << EnemyLayer | 1 << NewWaveLayer;

        var path = New("Path");
        path.tag = "Path";
        // Each point's direction is the heading from that point on: from (-4, 3) down to (-4, -2),
        // right to (4, -2), up to (4, 3), then right past (9, 3). The two arrays must have the
        // same length, since the loop runs over turns.
        float[,] points = { { -4, 3 }, { -4, -2 }, { 4, -2 }, { 4, 3 }, { 9, 3 } };
        var turns = new[] { WayDirection.DIRECTION.DOWN, WayDirection.DIRECTION.RIGHT, WayDirection.DIRECTION.UP, WayDirection.DIRECTION.RIGHT, WayDirection.DIRECTION.RIGHT };
        for (int i = 0; i < turns.Length; i++)
            New("Point" + i, path, points[i, 0], points[i, 1]).AddComponent<WayDirection>().currentDirection = turns[i];
        // The marker lies between the wave start (-9, 3) and the first path point (-4, 3). Its
        // solid collider sits on NewWaveLayer, which is in ClickEvent's mask.
        var newWave = New("NewWave", null, -7, 3);
        newWave.tag = "NewWave";
        newWave.layer = NewWaveLayer;
        Collider(newWave, 0.6f, false);

        // Walker: id 0, no shield, speed 2, no explosion. Flyer: id 1, shield 2, speed 2.5, with
        // the explosion template.
        var walker = Enemy(prefabs, "Walker", "Enemy", 0, 0, 2f, null);
        walker.AddComponent<EnemyAnimation>().multiLayer = true;
        var flyer = Enemy(prefabs, "Flyer", "FlyEnemy", 1, 2, 2.5f, explosion);
        flyer.AddComponent<FlyAnimation>();

        var bomb = New("Bomb", prefabs).AddComponent<Bomb>();
        bomb.gameObject.AddComponent<SpriteRenderer>();
        bomb.explosion = explosion;
        bomb.speed = 6;
        var blade = New("Blade", prefabs);
        blade.AddComponent<BladeBullet>();
        Collider(blade, 3, true);

        // The spot template is created before the towers because each tower's sell icon points
        // back at it; its tag, collider and menu are added afterwards.
        var spot = New("Spot", prefabs);
        var bombTower = Tower(prefabs, "Bomb tower", 0, 40, 20, 10, 1, bomb.gameObject, "FlyEnemy", spot, smoke);
        var bladeTower = Tower(prefabs, "Blade tower", 1, 70, 35, 6, 1, blade, "", spot, smoke);
        spot.tag = "Tower";
        spot.layer = TowerLayer;
        Collider(spot, 0.6f, false);
        spot.AddComponent<TowerInfo>();
        var place = spot.AddComponent<TowerPlace>();
        place.smokeEffect = smoke;
        place.buildingInterface = Hidden("menu", spot, 0, 1.2f);
        // Three build icons at x -1, 0 and 1: the bomb tower, the blade tower, and a second bomb
        // tower icon marked as not buildable.
        BuildIcon(place.buildingInterface, -1, bombTower, true);
        BuildIcon(place.buildingInterface, 0, bladeTower, true);
        BuildIcon(place.buildingInterface, 1, bombTower, false);
        // Each copied spot's buildingInterface points at that copy's own menu, because the menu
        // lies inside the copied hierarchy. The towerPrefab fields keep pointing at the tower
        // templates under Prefabs.
        Object.Instantiate(spot, new Vector3(-2, 0), Quaternion.identity);
        Object.Instantiate(spot, new Vector3(2, 0), Quaternion.identity);

        var waves = New("EnemyWave").AddComponent<EnemyWave>();
        // Both waves list the templates themselves, with the walker twice in the first wave.
        waves.startPos = New("Start", null, -9, 3).transform;
        waves.waveList = new List<EnemyWave.Wave>
        {
            new EnemyWave.Wave { enemyInwave = new List<GameObject> { walker, walker }, firstDelay = 1, betweenDelay = 1 },
            new EnemyWave.Wave { enemyInwave = new List<GameObject> { walker, flyer }, firstDelay = 1, betweenDelay = 1 }
        };
    }

    static GameObject Enemy(GameObject prefabs, string name, string tag, int id, int shield, float speed, GameObject explosion)
    {
        var enemy = New(name, prefabs);
        enemy.tag = tag;
        enemy.layer = EnemyLayer;
        Collider(enemy, 0.4f, false);
        enemy.AddComponent<SpriteRenderer>();
        enemy.AddComponent<Animator>();
        enemy.AddComponent<AudioSource>();
        var info = enemy.AddComponent<EnemyInfo>();
        info._name = name;
        info._id = id;
        info._shield = shield;
        // The info keeps a whole number while the movement uses the float, so the flyer's 2.5
        // shows as speed 2 but it moves at 2.5.
        info._speed = (int)speed;
        info._attack = 1;
        info.showInfo = true;
        var health = enemy.AddComponent<EnemyHealth>();
        health.maxLife = health.currentLife = 10;
        health.coinForBonus = 5;
        health._explosion = explosion;
        health.dieSound = new AudioClip { name = "die" };
        var movement = enemy.AddComponent<EnemyMovement>();
        // An empty list on the template; Instantiate gives each copy a list of its own.
        movement.movePath = new List<Transform>();
        movement.moveSpeed = speed;
        return enemy;
    }

    static GameObject Tower(GameObject prefabs, string name, int id, int price, int sellPrice, int damage, float cooldown, GameObject bullet, string flyEnemyTag, GameObject spot, GameObject smoke)
    {
        var tower = New(name, prefabs);
        tower.tag = "Tower";
        tower.layer = TowerLayer;
        Collider(tower, 0.6f, false);
        tower.AddComponent<Animator>();
        tower.AddComponent<AudioSource>();
        var info = tower.AddComponent<TowerInfo>();
        info._name = name;
        info._id = id;
        info.priceBuild = price;
        info.priceSell = sellPrice;
        info._attack = damage;
        info._cooldown = (int)cooldown;
        info._rangeAttack = 3;
        info.showInfo = true;
        var attack = tower.AddComponent<SpawningBulletAttack>();
        attack.damage = damage;
        attack.cooldown = cooldown;
        attack.arrowPrefab = bullet;
        attack.firePoint = New("fire point", tower).transform;
        attack.attackSfx = new AudioClip { name = "attack" };
        var range = New("range", tower);
        range.layer = IgnoreRaycastLayer;
        // The trigger's radius is the same _rangeAttack of 3 that the info shows.
        Collider(range, info._rangeAttack, true);
        var trigger = range.AddComponent<EnemyTrigger>();
        trigger.enemiesList = new List<Transform>();
        trigger.enemyTag = "Enemy";
        // Both towers watch the Enemy tag. Only the bomb tower is also given FlyEnemy; the blade
        // tower gets an empty string.
        trigger.flyEnemyTag = flyEnemyTag;
        var place = tower.AddComponent<TowerPlace>();
        place.smokeEffect = smoke;
        place.buildingInterface = Hidden("menu", tower, 0, 1.2f);
        var sell = Icon(place.buildingInterface, "sell", 0, Art("sell icon")).AddComponent<SellTower>();
        // towerRoot lies inside the tower's hierarchy, so in any copy the sell icon points at that
        // copy. towerPrefab is the spot template outside it, so it stays shared.
        sell.towerPrefab = spot;
        sell.towerRoot = tower;
        return tower;
    }

    static void BuildIcon(GameObject menu, float x, GameObject tower, bool canBuild)
    {
        // Build icons start without a sprite. The tower's name names both the icon and its normal
        // sprite, for example "build Bomb tower" and "Bomb tower icon".
        var build = Icon(menu, "build " + tower.name, x, null).AddComponent<BuildTower>();
        build.towerPrefab = tower;
        build.normalSpr = Art(tower.name + " icon");
        build.lockSpr = Art("locked");
        build.canBuild = canBuild;
    }

    static GameObject Icon(GameObject menu, string name, float x, Sprite sprite)
    {
        var icon = New(name, menu, x, 0);
        // The ActionIcon tag puts every menu icon into State's clickable list.
        icon.tag = "ActionIcon";
        var image = icon.AddComponent<Image>();
        image.sprite = sprite;
        image.size = new Vector2(0.8f, 0.8f);
        return icon;
    }
}
