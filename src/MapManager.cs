/*
 * Menu controller that hides or shows the main background around the level map, plays the button
 * sound and opens an external store page.
 */
using UnityEngine;

public class MapManager : MonoBehaviour
{
	public GameObject mainBg; 
    void Awake()
    {
 		// Keeps level one unlocked on every load.
 		PlayerPrefs.SetInt("Level1",1);

    }

    // Update is called once per frame
    void Update()
    {

    }
 public void OpenMap()
    {
        mainBg.SetActive(false);
        AudioManager.Instance.PlayButton();
    }
        public void CloseMap()
    {
        mainBg.SetActive(true);
        AudioManager.Instance.PlayButton();
    }

    public void MoreGame()
    {
        AudioManager.Instance.PlayButton();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio:+Free+Games"); 
    }
}
