/*
 * Build spot that toggles its building menu and replaces itself with a tower prefab. CreateTower
 * and SellTower perform the same swap: spawn smoke, spawn the prefab at this spot under the same
 * parent, then destroy this object.
 */
using UnityEngine;

public class TowerPlace : MonoBehaviour
{
    public GameObject buildingInterface;
    public GameObject smokeEffect;
    // Start is called before the first frame update
    void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {
       
    }
    public void ShowBuildingInterface()
    {
        buildingInterface.SetActive(true);
    }
    public void HidenBuildingInterface()
    {
        buildingInterface.SetActive(false);
    }

    public void CreateTower(GameObject towerPrefab)
    {
        Instantiate(smokeEffect, transform.position, transform.rotation);
        GameObject newTower = Instantiate(towerPrefab, transform.position, transform.rotation);
        // Using the same parent keeps the new tower where the spot sat in the hierarchy.
        newTower.transform.parent = transform.parent;
        newTower.transform.position = transform.position;
        // Destroy is deferred to the end of the frame, so callers can finish their work.
        Destroy(gameObject);
    }
    public void SellTower(GameObject towerPrefab)
    {
        Instantiate(smokeEffect, transform.position, transform.rotation);
        GameObject newTower = Instantiate(towerPrefab, transform.position, transform.rotation);
        newTower.transform.parent = transform.parent;
        newTower.transform.position = transform.position;
        Destroy(gameObject);
    }
    public void UpgradeTower()
    {
      
    }
}
