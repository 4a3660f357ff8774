using UnityEngine;
using UnityEngine.UI;

public class SellTower : MonoBehaviour
{
	
    public GameObject towerPrefab;
    public GameObject towerRoot;
    public Sprite normalSpr;
    public Sprite lockSpr;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
	public void Clicked()
	{
		TowerPlace towerPlace=GetComponentInParent<TowerPlace>();
		if(towerPlace!=null)
		{
			towerPlace.SellTower(towerPrefab);
			GameManager._instance.MoreCoin(towerRoot.GetComponent<TowerInfo>().priceSell);
		}
	}
}
