using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows a level-select entry as locked unless PlayerPrefs holds 1 under "Level" plus its index. An
/// unlocked entry loads its scene when clicked.
/// </summary>
public class LevelItems : MonoBehaviour {

    public GameObject lockObj;
    public int _index;
    public GameObject _loading;

    // Use this for initialization
    void Start () {
        if (PlayerPrefs.GetInt("Level" + _index.ToString()) == 1)
        {
            lockObj.SetActive(false);
        }else
        lockObj.SetActive(true);
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void LoadLevel()
    {
        // The same unlock check guards loading, so a locked entry does nothing when clicked.
        if (PlayerPrefs.GetInt("Level" + _index.ToString()) == 1)
        {
            StartCoroutine(LoadLevelIE());
            AudioManager.Instance.PlayButton();
        }
    }
    IEnumerator LoadLevelIE()
    {
        _loading.SetActive(true);
        yield return new WaitForSeconds(1f);
        // Stores the chosen index under CurrentLevel before loading the scene named "Level" plus
        // that index, such as Level3.
        PlayerPrefs.SetInt("CurrentLevel", _index);
        Application.LoadLevel("Level" + _index);
    }
}
