/*
 * Singleton HUD controller: shows coins, base life and wave, fills the tower or enemy info panel,
 * and drives the pause, game over, level clear, restart, quit and next-level flow. The pause,
 * game-over and level-clear screens set Time.timeScale to 0, and every scene change sets it back
 * to 1 first. Level progress lives in PlayerPrefs: CurrentLevel doubles as the scene build index,
 * and LevelN keys flag unlocked levels.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    public static UIManager _instance;
    public Text coinText;
    public Text lifeText;
    public Text waveText;
    public GameObject towerInfoPanel;
    public GameObject characterInfoPanel;
    public Image characterIcon;
    public Image towerIcon;


    public Text characterAttackValue;
    public Text characterShieldValue;
    public Text characterSpeedValue;
    public Text characterName;
    public Text towerAttackValue;
    public Text towerCooldownValue;
    public Text towerRangeValue;
    public Text towername;
    public GameObject pausePanel;
    public GameObject gameOverPanel;
    public GameObject levelClearPanel;
    public Sprite[] towerIconList;
    public Sprite[] enemyIconList;



    void Awake()
    {
        // Set in Awake so other scripts can reach it from Start on.
        _instance = this;
    }
    void Start()
    {
        UpdateCoin();
        UpdateLife();

    }

    // Update is called once per frame
    void Update()
    {
        // Life is refreshed every frame; coins change only when UpdateCoin is called.
        UpdateLife();
    }
    public void UpdateCoin()
    {

        coinText.text = GameManager._instance.GetCoin().ToString();
    }
    public void ShowInfoTower(int _towerIcon, int towerAttack, int towerCooldown, int towerRange, string _name)
    {
        // Hiding both panels first keeps only one info panel visible; the icon index must be
        // inside towerIconList.
        HidenInfo();
        towerInfoPanel.SetActive(true);
        towerIcon.sprite = towerIconList[_towerIcon];
        towername.text = _name;
        towerAttackValue.text = towerAttack.ToString();
        towerCooldownValue.text = towerCooldown.ToString();
        towerRangeValue.text = towerRange.ToString();

    }
    public void ShowInfoCharacter(int _characterIcon, int characterAttack, int characterShield, int characterSpeed, string _name)
    {
        HidenInfo();
        characterInfoPanel.SetActive(true);
        characterIcon.sprite = enemyIconList[_characterIcon];
        characterName.text = _name;
        characterAttackValue.text = characterAttack.ToString();
        characterShieldValue.text = characterShield.ToString();
        characterSpeedValue.text = characterSpeed.ToString();
    }
    public void HidenInfo()
    {
        towerInfoPanel.SetActive(false);
        characterInfoPanel.SetActive(false);
    }
    public void UpdateLife()
    {
        lifeText.text = GameManager._instance.towerLife.ToString();
    }
    public void UpdateWave(int _wave, int _maxWave)
    {
        // Wave 3 of 10 shows as 3/10.
        waveText.text = _wave.ToString() + "/" + _maxWave.ToString();
    }
    public void PauseGame()
    {
        // A zero time scale stops scaled time and FixedUpdate until ResumeGame restores 1.
        Time.timeScale = 0;
        pausePanel.SetActive(true);
    }
    public void ResumeGame()
    {
        AudioManager.Instance.PlayButton(); 

        Time.timeScale = 1;
        pausePanel.SetActive(false);
    }
    public void ShowGameOver()
    {
        Time.timeScale = 0;
        gameOverPanel.SetActive(true);
    }
    public void ShowClear()
    {
        Time.timeScale = 0;
        levelClearPanel.SetActive(true);
        // With CurrentLevel 2 this writes Level3 = 1; an unset CurrentLevel reads as 0 and unlocks
        // Level1.
        int levelCurrent = PlayerPrefs.GetInt("CurrentLevel");
        PlayerPrefs.SetInt("Level" + (levelCurrent + 1).ToString(), 1);
    }
    public void Restart()
    {
    AudioManager.Instance.PlayButton(); 

        // The time scale persists across scene loads, so it is restored before loading.
        Time.timeScale = 1;
        int levelCurrent = PlayerPrefs.GetInt("CurrentLevel");
        Application.LoadLevel(levelCurrent);

    }
    public void Quit()
    {
    AudioManager.Instance.PlayButton(); 

        Time.timeScale = 1;
        Application.LoadLevel(0);
    }
    public void NextLevel()
    {
    AudioManager.Instance.PlayButton(); 

        Time.timeScale = 1;
        int levelCurrent = PlayerPrefs.GetInt("CurrentLevel");
        Application.LoadLevel(levelCurrent + 1);
        // Storing levelCurrent + 1 lets Restart and ShowClear in the loaded scene act on the new
        // level.
        PlayerPrefs.SetInt("CurrentLevel", levelCurrent + 1);
    }
}
