using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameManager : MonoBehaviour {

    #region Singleton
    public static GameManager _instance = null;

    void Awake ()
    {
        _instance = this;
    }

    #endregion

    EnemyWave _enemyWave;

    GameObject newWaveObj;

	public int coinBonusForNextWave;
	public GameObject coinObj;

	public int towerLife;
	public int maxTowerLife;
	public int remainEnemy;

	public bool isGameOver;

	public int coinForLevel;

    private static int gameCount;
    public int gamesPerInterstitial = 1;

    // Use this for initialization
    void Start () {

        _enemyWave = FindObjectOfType<EnemyWave>();

        newWaveObj = GameObject.FindGameObjectWithTag("NewWave");

        towerLife = maxTowerLife;

        isGameOver = false;

        SetCoin(coinForLevel);

    }

    // Update is called once per frame
    void Update () {
        if (remainEnemy == 0 && !isGameOver)
        {
            isGameOver = true;

            if (towerLife > 0)
            {
                LevelClear();
            }else
            {
                GameOver();
            }
        }

		if (towerLife == 0 && !isGameOver)
        {
            isGameOver = true;
            GameOver();
        }

        //click back btn
        if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			if(isGameOver)
			{
				Application.Quit ();
			}
		}
	}

	public int GetCoin()
    {
        return PlayerPrefs.GetInt("Coin");
    }
    public void SetCoin(int _value)
    {
        PlayerPrefs.SetInt("Coin", _value);
    }
    public void ReduceCoin(int _value)
    {
		if (GetCoin() >= _value) 
		{
			SetCoin (GetCoin() - _value);

			//update to ui
			UIManager._instance.UpdateCoin();
		}
    }
	public void MoreCoin(int _value)
	{
		SetCoin (GetCoin() + _value);

		//update to ui
		UIManager._instance.UpdateCoin();
	}

	public void CheckGameResult()
    {
    }

    public void StopWave()
    {
        _enemyWave.runWave = false;
        
        newWaveObj.SetActive(true);

    }
    public void StartWave()
    {
        _enemyWave.runWave = true;
        newWaveObj.SetActive(false);

		//coin form next wave
		BonusCoin(coinBonusForNextWave, newWaveObj.transform);
    }

	public void BonusCoin(int _value, Transform _pos)
	{
		GameObject showCoin = Instantiate (coinObj, _pos.position, _pos.rotation);
        showCoin.GetComponent<Coin> ().coinValue = _value;
		MoreCoin (_value);
	}

	public void DamageLife(int _damage)
	{
		if ((towerLife - _damage) > 0) 
		{
			towerLife -= _damage;

		} else if ((towerLife - _damage) <= 0) 
		{
			towerLife = 0;
		}

	}

	void GameOver()
    {
        StartCoroutine(GameOverIE());
	}
    IEnumerator GameOverIE()
    {
		yield return new WaitForSeconds (1.5f);
        OnGameStateChanged();
        UIManager._instance.ShowGameOver();
    }

    void LevelClear()
    {
        StartCoroutine(LevelClearIE());
    }
    IEnumerator LevelClearIE()
    {
        yield return new WaitForSeconds(1.5f);
        OnGameStateChanged();
        UIManager._instance.ShowClear();
    }

    #region Ad Action
    void OnGameStateChanged()
    {

        if (!Advertising.IsAdRemoved())
        {
            gameCount++;

            if (gameCount >= gamesPerInterstitial && Advertising.IsInterstitialAdReady())
            {
                Advertising.ShowInterstitialAd();
                gameCount = 0;
            }
        }
    }

    static class Advertising
    {
#if UNITY_ANDROID 
        private const string appKey = "YOUR_ANDROID_APPODEAL_APP_KEY";
#elif UNITY_IOS
        private const string appKey = "YOUR_IOS_APPODEAL_APP_KEY";
#else
        private const string appKey = "";
#endif
        public static event System.Action RewardedAdCompleted;

        static Advertising()
        {
            AppodealAds.Unity.Api.Appodeal.setChildDirectedTreatment(true);
            AppodealAds.Unity.Api.Appodeal.disableLocationPermissionCheck();
            AppodealAds.Unity.Api.Appodeal.disableWriteExternalStoragePermissionCheck();
            AppodealAds.Unity.Api.Appodeal.initialize(appKey, AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO | AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
            AppodealAds.Unity.Api.Appodeal.setRewardedVideoCallbacks(new Listener());
        }
        public static void ShowRewardedAd()
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
        }
        public static bool IsRewardedAdReady()
        {
            return AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.REWARDED_VIDEO);
        }
        public static bool IsAdRemoved()
        {
            return false;
        }
        public static bool IsInterstitialAdReady()
        {
            return AppodealAds.Unity.Api.Appodeal.isLoaded(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
        }
        public static void ShowBannerAd()
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.BANNER_BOTTOM);
        }
        public static void ShowInterstitialAd()
        {
            AppodealAds.Unity.Api.Appodeal.show(AppodealAds.Unity.Api.Appodeal.INTERSTITIAL);
        }

        static void OnRewardedAdCompleted()
        {
            var handler = RewardedAdCompleted;
            if (handler != null)
            {
                handler();
            }
        }

        class Listener : AppodealAds.Unity.Common.IRewardedVideoAdListener
        {
            public void onRewardedVideoLoaded()
            {
            }
            public void onRewardedVideoFailedToLoad()
            {
            }
            public void onRewardedVideoShown()
            {
            }
            public void onRewardedVideoFinished(int amount, string name)
            {
                OnRewardedAdCompleted();
            }
            public void onRewardedVideoClosed(bool finished)
            {
            }
        }
    }
    #endregion
}
