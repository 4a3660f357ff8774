// Each test drives the example's scenes as a user drives them: through its commands, or the same
// engine calls.
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each helper turns a scene object into a screen click or runs frames, so every test runs on game
/// time. One Host.Frame is 1/60 s when the time scale is 1.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Clears what an earlier test may have left behind: saved settings, a zero time scale from a
    /// pause or a game end, and the quit flag.
    /// </summary>
    static void Start()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        Host.quit = false;
        Program.Start();
    }

    /// <summary>
    /// Level 1's entry loads its scene a little under a second after its button is pressed, so one
    /// second of waiting leaves the game in Level1.
    /// </summary>
    static void Level1()
    {
        Start();
        Do("button level 1", "wait 1");
    }

    static void Do(params string[] commands)
    {
        foreach (string command in commands)
            Program.Do(command);
    }

    static void Click(GameObject g)
    {
        // The main camera maps the object's world position to screen pixels, so the click lands on
        // the object wherever the camera has moved. The invariant culture keeps '.' as the decimal
        // mark whatever the machine's locale.
        Vector3 p = Camera.main.WorldToScreenPoint(g.transform.position);
        Program.Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", p.x, p.y));
    }

    static GameObject Spot(float x)
    {
        // Spots are tagged Tower whether they are empty or built on. Single throws unless exactly
        // one sits at that x, so a missing or doubled spot fails the test at once.
        return GameObject.FindGameObjectsWithTag("Tower").Single(g => g.transform.position.x == x);
    }

    static GameObject Icon(string name)
    {
        // First throws when no ActionIcon has that name.
        return GameObject.FindGameObjectsWithTag("ActionIcon").First(g => g.name == name);
    }

    static void Build(float x, string tower)
    {
        // Clicking a spot opens its menu, and the icon named "build " plus the tower requests the
        // build. Whether the tower is built depends on its price and whether it is unlocked.
        Click(Spot(x));
        Click(Icon("build " + tower));
    }

    static void NewWave()
    {
        Click(GameObject.FindGameObjectWithTag("NewWave"));
    }

    static bool Until(System.Func<bool> done, float seconds = 30)
    {
        // Runs frames until done holds or seconds*60 frames have passed, for example 12 frames for
        // 0.2 s, and then returns done's last value, so false means time ran out. At a zero time
        // scale the frames still run but game time stands still.
        for (int i = 0; i < seconds * 60 && !done(); i++)
            Host.Frame();
        return done();
    }

    static string Printed(System.Action act)
    {
        var was = System.Console.Out;
        var printed = new StringWriter();
        System.Console.SetOut(printed);
        // Output is captured while act runs, and the old writer comes back in finally even if act
        // throws, so later tests print to the real console again.
        try { act(); }
        finally { System.Console.SetOut(was); }
        return printed.ToString();
    }

    static GameManager Game { get { return GameManager._instance; } }
    static UIManager UI { get { return UIManager._instance; } }
    /// <summary>
    /// Counts the clips played so far on the AudioManager's AudioSource, which the tests take as
    /// button sounds.
    /// </summary>
    static int ButtonSounds { get { return AudioManager.Instance.GetComponent<AudioSource>().played.Count; } }

    // Both waves with no tower: every enemy reaches the base, and the last one empties it.
    static void LoseLevel1()
    {
        Level1();
        NewWave();
        // The NewWave button returns only once the first wave has finished spawning, and only then
        // can the second wave start.
        Assert.True(Until(() => GameObject.FindGameObjectWithTag("NewWave") != null));
        NewWave();
        Assert.True(Until(() => Game.towerLife == 0, 40));
    }

    // A bomb tower in each bend kills every enemy of both waves.
    static void ClearLevel1()
    {
        Level1();
        Build(-2, "Bomb tower");
        Build(2, "Bomb tower");
        NewWave();
        Assert.True(Until(() => GameObject.FindGameObjectWithTag("NewWave") != null));
        NewWave();
        Assert.True(Until(() => Game.remainEnemy == 0, 40));
    }

    [Fact]
    public void MapUnlocksLevel1AndOpensAndClosesWithTheButtonSound()
    {
        Start();
        // Saved settings were just cleared, so this 1 was written during the fresh start.
        Assert.Equal(1, PlayerPrefs.GetInt("Level1"));
        var map = Object.FindObjectOfType<MapManager>();
        Do("button open");
        Assert.False(map.mainBg.activeSelf);
        Do("button close");
        Assert.True(map.mainBg.activeSelf);
        // One button sound for open and one for close.
        Assert.Equal(2, ButtonSounds);
    }

    [Fact]
    public void MoreGamesOpensTheStoreAddress()
    {
        Start();
        // Printed catches the line the stub's OpenURL writes, so the address is checked without
        // opening anything.
        Assert.Contains("Opens https://play.google.com/store/apps/developer", Printed(() => Do("button more")));
        Assert.Equal(1, ButtonSounds);
    }

    [Fact]
    public void OnlyAnUnlockedEntryLoadsItsLevelASecondLater()
    {
        Start();
        var entries = Object.FindObjectsOfType<LevelItems>();
        // Relies on the entries being found in level order: the first is unlocked, the second
        // locked.
        Assert.False(entries[0].lockObj.activeSelf);
        Assert.True(entries[1].lockObj.activeSelf);
        // A locked entry neither loads its level nor shows its loading marker, even after two
        // seconds.
        Do("button level 2", "wait 2");
        Assert.Equal("Map", Host.scene);
        Assert.False(entries[1]._loading.activeSelf);
        Do("button level 1");
        Assert.True(entries[0]._loading.activeSelf);
        // The map is still current at 0.9 s and level 1 has loaded by 1.1 s, so the delay falls
        // between the two.
        Do("wait 0.9");
        Assert.Equal("Map", Host.scene);
        Do("wait 0.2");
        Assert.Equal("Level1", Host.scene);
        Assert.Equal(1, PlayerPrefs.GetInt("CurrentLevel"));
    }

    [Fact]
    public void LevelStartSetsCoinsLifeAndRemainingEnemies()
    {
        Level1();
        // A fresh level starts with 100 coins, a base life of 4, and 4 enemies across its two
        // waves.
        Assert.Equal("100", UI.coinText.text);
        Assert.Equal("4", UI.lifeText.text);
        Assert.Equal(4, Game.remainEnemy);
        // Escape does not quit during play; AnEmptyBaseEndsTheGameAndEscapeThenQuits shows that it
        // does once the game is over.
        Do("escape");
        Assert.False(Host.quit);
    }

    [Fact]
    public void ClickingNewWaveStartsTheWaveAndAwardsTheBonus()
    {
        Level1();
        NewWave();
        Assert.Null(GameObject.FindGameObjectWithTag("NewWave"));
        Assert.True(Object.FindObjectOfType<EnemyWave>().runWave);
        // 100 coins plus the 10 wave bonus, which the coin popup shows as "+10".
        Assert.Equal("110", UI.coinText.text);
        Assert.Equal("+10", Object.FindObjectOfType<Coin>().coinText.text);
    }

    [Fact]
    public void AWaveSpawnsItsEnemiesAtTheStartThenWaitsForTheNext()
    {
        Level1();
        NewWave();
        // The first enemy appears between 1.9 and 2.1 s after the click, at the left beyond x =
        // -8.5. The second appears one second later.
        Do("wait 1.9");
        Assert.Null(Object.FindObjectOfType<EnemyMovement>());
        Do("wait 0.2");
        var first = Object.FindObjectOfType<EnemyMovement>();
        Assert.True(first.transform.position.x < -8.5f);
        Assert.Equal("1/2", UI.waveText.text);
        Do("wait 1");
        Assert.Equal(2, Object.FindObjectsOfType<EnemyMovement>().Length);
        // Once both enemies of wave one are out, the button for the next wave is back.
        Assert.NotNull(GameObject.FindGameObjectWithTag("NewWave"));
        NewWave();
        Assert.True(Until(() => UI.waveText.text == "2/2", 3));
    }

    [Fact]
    public void WalkersAndFlyersWalkThePathTurnedAtEachPointAndHurtTheBase()
    {
        Level1();
        // A tower beside the last point: its bombs land after each enemy has reached the base,
        // and an enemy counted as gone there is not killed and counted again.
        Build(2, "Bomb tower");
        // Spot(2) now returns the built tower, which took the spot's place and tag, so this moves
        // the tower itself.
        Spot(2).transform.position = new Vector3(12, 3);
        NewWave();
        Assert.True(Until(() => Object.FindObjectOfType<EnemyAnimation>() != null));
        var walker = Object.FindObjectOfType<EnemyAnimation>();
        Assert.True(Until(() => walker.transform.position.y < 2.5f));
        // Once the walker heads down past y = 2.5, layer 1 of its animator is at full weight.
        Assert.Equal(1, walker.GetComponent<Animator>().layerWeights[1]);
        Assert.True(Until(() => GameObject.FindGameObjectWithTag("NewWave") != null));
        NewWave();
        Assert.True(Until(() => Object.FindObjectOfType<FlyAnimation>() != null));
        var flyer = Object.FindObjectOfType<FlyAnimation>().transform;
        Assert.True(Until(() => flyer.position.x == 4 && flyer.position.y > -1));
        // A negative x scale flips the flyer while it turns at x = 4.
        Assert.Equal(-1, flyer.localScale.x);
        Assert.True(Until(() => (Vector2)flyer.position == new Vector2(9, 3)));
        Assert.True(Until(() => Game.remainEnemy == 0));
        // All four enemies reached the base and took one life each, from 4 to 0. The 80 coins are
        // 100 less the tower's 40 plus two 10-coin wave bonuses, so no kill reward was paid.
        Assert.Equal(0, Game.towerLife);
        Assert.Equal("80", UI.coinText.text);
    }

    [Fact]
    public void ASpotBuildsOnlyAnAffordableUnlockedTower()
    {
        Level1();
        Click(Spot(-2));
        Assert.Equal("Bomb tower icon", Icon("build Bomb tower").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Click(Icon("build Bomb tower"));
        Assert.Equal("Bomb tower(Clone)", Spot(-2).name);
        // 100 coins less the bomb tower's 40 leaves 60.
        Assert.Equal("60", UI.coinText.text);
        Assert.NotNull(Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.gameObject.name == "Smoke(Clone)"));
        Click(Spot(2));
        // Opening another spot's menu closes the first spot's menu.
        Assert.False(Spot(-2).GetComponent<TowerPlace>().buildingInterface.activeSelf);
        var icons = GameObject.FindGameObjectsWithTag("ActionIcon");
        // At 60 coins the other two towers show as locked, and clicking their icons builds nothing
        // and spends nothing.
        Assert.Equal(new[] { "Bomb tower icon", "locked", "locked" }, icons.Select(g => g.GetComponent<UnityEngine.UI.Image>().sprite.name));
        Click(icons[1]);
        Click(icons[2]);
        Assert.Equal("Spot(Clone)", Spot(2).name);
        Assert.Equal("60", UI.coinText.text);
    }

    [Fact]
    public void SellingATowerPutsTheSpotBackAndPays()
    {
        Level1();
        Build(-2, "Bomb tower");
        Click(Spot(-2));
        Click(Icon("sell"));
        Assert.Equal("Spot(Clone)", Spot(-2).name);
        // Selling at 60 coins brings the total to 80, so the tower returns 20 of its 40.
        Assert.Equal("80", UI.coinText.text);
    }

    [Fact]
    public void ATowerFiresAtTheEnemiesInItsRangeAndDropsTheDead()
    {
        Level1();
        Build(-2, "Bomb tower");
        NewWave();
        var tower = Spot(-2);
        // Two enemies remain and the base still has all 4 lives, so both enemies of the first wave
        // were killed before reaching it.
        Assert.True(Until(() => Game.remainEnemy == 2));
        Assert.Equal(4, Game.towerLife);
        Assert.Contains("Attack", tower.GetComponent<Animator>().triggers);
        Assert.Equal("attack", tower.GetComponent<AudioSource>().played[0].name);
        // Killed enemies no longer stay in the list of enemies in range.
        Assert.Empty(Object.FindObjectOfType<EnemyTrigger>().enemiesList);
    }

    [Fact]
    public void ABombArcsToItsTargetHurtsItExplodesAndIsRemoved()
    {
        Level1();
        Build(-2, "Bomb tower");
        NewWave();
        Assert.True(Until(() => Object.FindObjectOfType<Bomb>() != null));
        var bomb = Object.FindObjectOfType<Bomb>();
        var target = Object.FindObjectOfType<EnemyTrigger>().enemiesList[0].GetComponent<EnemyHealth>();
        Vector2 from = bomb.transform.position;
        float lift = 0, turn = 0;
        while (bomb != null)
        {
            Vector2 along = (Vector2)target.transform.position - from, off = (Vector2)bomb.transform.position - from;
            // The cross product over the line's length gives the bomb's distance from the straight
            // line between launch and target. A lift above 0.5 shows an arc rather than a straight
            // shot.
            lift = System.Math.Max(lift, System.Math.Abs(along.x * off.y - along.y * off.x) / along.magnitude);
            // eulerAngles lie between 0 and 360, so any nonzero z means the bomb turned during its
            // flight.
            turn = System.Math.Max(turn, System.Math.Abs(bomb.transform.rotation.eulerAngles.z));
            Host.Frame();
        }
        Assert.True(lift > 0.5f);
        Assert.True(turn > 0);
        Assert.Equal(0, target.currentLife);
        Assert.NotNull(Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.gameObject.name == "Explosion(Clone)"));
        // An area-only bomb leaves its target's life alone, and still explodes where it lands.
        Spot(-2).GetComponent<SpawningBulletAttack>().arrowPrefab.GetComponent<Bomb>().aoeDamageOnly = true;
        Assert.True(Until(() => Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "Explosion(Clone)") == 2, 3));
        // Three enemies remain, so the first bomb's kill is the only one and the area-only bomb
        // killed nothing.
        Assert.Equal(3, Game.remainEnemy);
    }

    [Fact]
    public void ABladeHurtsTheEnemiesInItForHalfASecond()
    {
        Level1();
        Build(-2, "Blade tower");
        NewWave();
        Assert.True(Until(() => Object.FindObjectOfType<BladeBullet>() != null));
        var blade = Object.FindObjectOfType<BladeBullet>();
        var walker = Object.FindObjectOfType<EnemyHealth>();
        // At 0.45 s the blade is still there and the walker's life reads 4. By 0.55 s the blade is
        // gone, about half a second after it appeared.
        Do("wait 0.45");
        Assert.True(blade != null);
        Assert.Equal(4, walker.currentLife);
        Do("wait 0.1");
        Assert.True(blade == null);
        Assert.True(Until(() => walker.currentLife == 0, 2));
    }

    [Fact]
    public void AHitFlashesRedAndAKillPaysPlaysAndRemovesTheEnemy()
    {
        Level1();
        Build(-2, "Blade tower");
        NewWave();
        var walker = (EnemyHealth)null;
        // Searches for the walker anew each frame until one exists and has taken a hit; the
        // assignment inside the lambda keeps that walker for the lines below.
        Assert.True(Until(() => (walker = Object.FindObjectOfType<EnemyHealth>()) != null && walker.currentLife < 10));
        var sprite = walker.GetComponent<SpriteRenderer>();
        // The red flash shows within 0.2 s of the hit.
        Assert.True(Until(() => sprite.material.color.Equals(Color.red), 0.2f));
        Assert.True(Until(() => walker.currentLife == 0));
        // 45 is 100 plus the 10 wave bonus and the 5 kill reward, less the blade tower's price.
        Assert.Equal("45", UI.coinText.text);
        Assert.Contains("Die", walker.GetComponent<Animator>().triggers);
        Assert.Equal("die", walker.GetComponent<AudioSource>().played.Single().name);
        Assert.Equal(3, Game.remainEnemy);
        // The dead walker stays about two seconds, with a "+5" coin popup shown meanwhile: it is
        // still there at 1.9 s and gone by 2.1 s.
        Do("wait 1.9");
        Assert.True(walker != null);
        Assert.Contains(Object.FindObjectsOfType<Coin>(), c => c.coinText.text == "+5");
        Do("wait 0.2");
        Assert.True(walker == null);
    }

    [Fact]
    public void InfoPanelsShowTheClickedTowerOrEnemyAndGroundHidesThem()
    {
        Level1();
        Build(-2, "Bomb tower");
        Click(Spot(-2));
        Assert.True(UI.towerInfoPanel.activeSelf);
        // The bomb tower's panel shows its icon, its name, an attack of 10, a cooldown of 1 and a
        // range of 3.
        Assert.Equal(new[] { "bomb tower icon", "Bomb tower", "10", "1", "3" }, new[] { UI.towerIcon.sprite.name, UI.towername.text, UI.towerAttackValue.text, UI.towerCooldownValue.text, UI.towerRangeValue.text });
        NewWave();
        Assert.True(Until(() => Object.FindObjectOfType<EnemyInfo>() != null));
        Do("wait 0.5");
        // Clicking an enemy replaces the tower panel with the character panel.
        Click(Object.FindObjectOfType<EnemyInfo>().gameObject);
        Assert.False(UI.towerInfoPanel.activeSelf);
        Assert.Equal(new[] { "walker icon", "Walker", "1", "0", "2" }, new[] { UI.characterIcon.sprite.name, UI.characterName.text, UI.characterAttackValue.text, UI.characterShieldValue.text, UI.characterSpeedValue.text });
        Click(Spot(-2));
        // Screen point (400, 400) is 160 px above the centre of the 800 by 480 screen, which here
        // is open ground. A click on the ground hides both panels and the spot's menu.
        Do("click 400 400");
        Assert.False(UI.characterInfoPanel.activeSelf || UI.towerInfoPanel.activeSelf);
        Assert.False(Spot(-2).GetComponent<TowerPlace>().buildingInterface.activeSelf);
    }

    [Fact]
    public void DraggingOnTheGroundMovesTheCameraUntilRelease()
    {
        Level1();
        // Drags 200 px to the right from the centre of the screen. The camera moves left by 1.2 to
        // 1.3 units and its y stays 0.
        Do("drag 400 240 600 240");
        Vector3 camera = Camera.main.transform.position;
        Assert.InRange(camera.x, -1.3f, -1.2f);
        Assert.Equal(0, camera.y);
        // A further second after release leaves the camera where it was.
        Do("wait 1");
        Assert.Equal(camera.x, Camera.main.transform.position.x);
    }

    [Fact]
    public void PauseStopsGameTimeAndResumeRestartsIt()
    {
        Level1();
        NewWave();
        Do("wait 3", "button pause");
        // At a zero time scale Host.Frame gives a zero deltaTime and runs no fixed steps, so the
        // walker has to hold still.
        Assert.Equal(0, Time.timeScale);
        Assert.True(UI.pausePanel.activeSelf);
        var walker = Object.FindObjectOfType<EnemyMovement>().transform;
        Vector3 held = walker.position;
        Do("wait 1");
        Assert.Equal(held.x, walker.position.x);
        Assert.Equal(held.y, walker.position.y);
        Do("button resume", "wait 0.5");
        Assert.Equal(1, Time.timeScale);
        Assert.False(UI.pausePanel.activeSelf);
        Assert.Equal(1, ButtonSounds);
        // After half a second back at scale 1, the walker has moved again.
        Assert.NotEqual(held.x, walker.position.x);
    }

    [Fact]
    public void AnEmptyBaseEndsTheGameAndEscapeThenQuits()
    {
        LoseLevel1();
        // The game-over panel appears between 1.4 and about 1.6 s after the base empties. It stops
        // time and leaves level 2 locked.
        Do("wait 1.4");
        Assert.False(UI.gameOverPanel.activeSelf);
        Assert.True(Until(() => UI.gameOverPanel.activeSelf, 0.2f));
        Assert.Equal(0, Time.timeScale);
        Assert.False(UI.levelClearPanel.activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("Level2"));
        Do("escape");
        // Escape quits once the game is over.
        Assert.True(Host.quit);
    }

    [Fact]
    public void KillingEveryEnemyClearsTheLevelAndUnlocksTheNext()
    {
        ClearLevel1();
        // With every enemy killed, the base keeps all 4 lives. The clear panel appears 1.4 to
        // about 1.6 s later and unlocks level 2.
        Assert.Equal(4, Game.towerLife);
        Do("wait 1.4");
        Assert.False(UI.levelClearPanel.activeSelf);
        Assert.True(Until(() => UI.levelClearPanel.activeSelf, 0.2f));
        Assert.Equal(0, Time.timeScale);
        Assert.False(UI.gameOverPanel.activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("Level2"));
    }

    [Fact]
    public void OneGameEndShowsOneInterstitial()
    {
        string printed = Printed(() =>
        {
            LoseLevel1();
            Do("wait 2", "button restart");
        });
        // Losing and then restarting prints the interstitial line only once, and restart sets the
        // time scale back to 1.
        Assert.Single(printed.Split('\n'), line => line.Contains("Appodeal shows an interstitial"));
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NextRestartAndQuitLoadTheirScenesWithTheButtonSound()
    {
        ClearLevel1();
        Assert.True(Until(() => UI.levelClearPanel.activeSelf, 2));
        var sounds = AudioManager.Instance.GetComponent<AudioSource>();
        Do("button next");
        // Exactly one button sound, for next, is played on the audio source fetched before the
        // scene changed.
        Assert.Single(sounds.played);
        Assert.Equal("Level2", Host.scene);
        // Next loads Level2 and stores it as the current level. Restart and quit from the pause
        // menu each set back the time scale that the pause had set to 0.
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal(1, Time.timeScale);
        Do("button pause", "button restart");
        Assert.Equal("Level2", Host.scene);
        Assert.Equal(1, Time.timeScale);
        Do("button pause", "button quit");
        Assert.Equal("Map", Host.scene);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void ABombTakesATenthOfItsDamageOffPerShieldPoint()
    {
        Level1();
        Build(-2, "Bomb tower");
        NewWave();
        Assert.True(Until(() => GameObject.FindGameObjectWithTag("NewWave") != null));
        NewWave();
        Assert.True(Until(() => Object.FindObjectOfType<FlyAnimation>() != null));
        var flyer = Object.FindObjectOfType<FlyAnimation>().GetComponent<EnemyHealth>();
        // The flyer's shield lowers the bomb's damage, so after the first hit its life is 2.
        Assert.True(Until(() => flyer.currentLife < 10));
        Assert.Equal(2, flyer.currentLife);
    }
}
