/*
 * Sets a build-menu icon's sprite and builds a tower when the icon is clicked. OnEnable shows the
 * locked sprite when coins are short or building is disabled, and the choice is made only when the
 * menu appears. Clicked checks the same conditions, then asks the parent placement spot to build
 * and takes the price from the coins.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildTower : MonoBehaviour {

    public GameObject towerPrefab;
    public Sprite normalSpr;
    public Sprite lockSpr;
    public bool canBuild;

	void OnEnable () {

        if (GameManager._instance.GetCoin() >= towerPrefab.GetComponent<TowerInfo>().priceBuild)
        {
            GetComponent<Image>().sprite = normalSpr;
        }
        else
        {
            GetComponent<Image>().sprite = lockSpr;
        }

        // canBuild overrides the coin check, so a disabled entry always looks locked.
        if (!canBuild)
        {
            GetComponent<Image>().sprite = lockSpr;
        }

    }

	void Update()
	{

	}

    public void Clicked()
    {
        TowerPlace towerPlace = GetComponentInParent<TowerPlace>();

        if (towerPlace != null && GameManager._instance.GetCoin() >= towerPrefab.GetComponent<TowerInfo>().priceBuild && canBuild)
        {
            // The tower is created before the charge; ReduceCoin subtracts only if the balance
            // still covers the price.
            towerPlace.CreateTower(towerPrefab);
            GameManager._instance.ReduceCoin(towerPrefab.GetComponent<TowerInfo>().priceBuild);
        }
    }
}
