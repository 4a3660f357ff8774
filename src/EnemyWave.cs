using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spawns enemies wave by wave at startPos. Each wave waits firstDelay, then spawns one enemy every
/// betweenDelay. After each wave except the last it pauses through GameManager.StopWave, and the
/// next wave starts when StartWave sets runWave again. Start counts every listed enemy into
/// GameManager's remaining-enemy total.
/// </summary>
public class EnemyWave : MonoBehaviour {

    public List<Wave> waveList;

    float _timerFirst;
    float _timerBetween;

    public bool runWave;
    public bool waitNextWave;

    int currentWave;
    int enemyInWaveCounter;

    public Transform startPos;

	public int enemiesTotal;

    // Use this for initialization
    void Start () {
        runWave = false;
        currentWave = 0;
        waitNextWave = false;

		GetEnemiesTotal();
		GameManager._instance.remainEnemy = enemiesTotal;
    }
	
	// Update is called once per frame
	void Update () {

        if (runWave)
        {

            // After the last wave this branch fails every frame and CheckGameResult is called
            // instead.
            if (currentWave <= waveList.Count - 1)
            {

                // Phase one counts firstDelay; reaching it switches to the spawn phase and resets
                // the timer for the next wave.
                if (_timerFirst >= waveList[currentWave].firstDelay && !waitNextWave)
                {
                    _timerFirst = 0;
                    waitNextWave = true;
                }else if (!waitNextWave)
                {
                    _timerFirst += Time.deltaTime;
                }

                if (waitNextWave)
                {
                    _timerBetween += Time.deltaTime;

                    // Example: firstDelay 2 and betweenDelay 1 with three enemies spawn them about
                    // 3, 4 and 5 seconds after the wave starts.
                    if (_timerBetween >= waveList[currentWave].betweenDelay && enemyInWaveCounter <= waveList[currentWave].enemyInwave.Count - 1)
                    {
                        _timerBetween = 0;
                        SpawnEnemy(waveList[currentWave].enemyInwave[enemyInWaveCounter], startPos);

                        enemyInWaveCounter++;
                        UIManager._instance.UpdateWave(currentWave + 1, waveList.Count);
                    }

                    //next wave
                    if (enemyInWaveCounter == waveList[currentWave].enemyInwave.Count)
                    {
                        enemyInWaveCounter = 0;
                        currentWave++;
                        _timerFirst = 0;
                        waitNextWave = false;

                        if (currentWave <= waveList.Count - 1)
                        {
                            // Called only when more waves remain, so the new-wave control appears
                            // between waves and not after the last.
                            GameManager._instance.StopWave();
                        }
                    }

                }
            }else
            {
                GameManager._instance.CheckGameResult();
            }
        }
    }

    void SpawnEnemy(GameObject enemyObj, Transform _startPos)
    {
        Instantiate(enemyObj, _startPos.position, _startPos.rotation);
    }

    void GetEnemiesTotal()
    {
        for (int i = 0; i < waveList.Count; i++)
        {
            for (int j = 0; j < waveList[i].enemyInwave.Count; j++)
            {

                enemiesTotal++;

            }
        }
    }

    [System.Serializable]
    public class Wave
    {
        public List<GameObject> enemyInwave;
        /// <summary>
        /// Seconds to wait after the wave starts before spawning begins.
        /// </summary>
        public float firstDelay;
        /// <summary>
        /// Seconds between spawns, including the wait before the first enemy.
        /// </summary>
        public float betweenDelay;
    }
}
