/*
 * Turns left-button presses into game actions and camera drags. A press first tests the UI. The
 * first hit tagged ActionIcon triggers building or selling, and any UI hit stops the world from
 * being tested. With no UI hit, a point test at the cursor picks a tower spot, which opens its
 * menu and shows its info, an enemy, which shows its info, or the new-wave object, which starts
 * the wave. A press that hits nothing closes every build menu and the info panel and starts a
 * camera drag that lasts until the button is released.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickEvent : MonoBehaviour {

    /// <summary>
    /// Layers considered by the world point test; colliders on other layers are ignored.
    /// </summary>
    public LayerMask hitObject;
    public bool canDragCamera;

    bool cameraIsDragged;
    CameraControl cameraControl;
    /// <summary>
    /// Screen position where the current drag began; each frame's camera offset is measured from
    /// it.
    /// </summary>
    Vector3 dragOrigin = Vector3.zero;

	// Use this for initialization
	void Start () {
        cameraControl = FindObjectOfType<CameraControl>();
	}
	
	// Update is called once per frame
	void Update () {

        // Click
        if (Input.GetMouseButtonDown(0))
        {

            GameObject objectHit = null;

            PointerEventData pointer = new PointerEventData(EventSystem.current);
            pointer.position = Input.mousePosition;

            List<RaycastResult> hits = new List<RaycastResult>();
            EventSystem.current.RaycastAll(pointer, hits);

            if (hits.Count > 0)
            {
                // Only the first ActionIcon found is acted on, because of the break below.
                foreach (var item in hits)
                {
                    if (item.gameObject.CompareTag("ActionIcon"))
                    {
                        objectHit = item.gameObject;

                        //Build Tower
                        if (objectHit.GetComponent<BuildTower>() != null)
                        {
                            objectHit.GetComponent<BuildTower>().Clicked();
                        }

                        //Sell Tower
                        if (objectHit.GetComponent<SellTower>() != null)
                        {
                            objectHit.GetComponent<SellTower>().Clicked();
                        }

                        // A UI hit that is not an ActionIcon leaves objectHit null, so the press
                        // still starts a camera drag.
                        break;
                    }
                }
            }

            //2D raycast
            if (hits.Count == 0)
            {

                Vector2 rayPos = new Vector2(Camera.main.ScreenToWorldPoint(Input.mousePosition).x, Camera.main.ScreenToWorldPoint(Input.mousePosition).y);

                // A zero direction and zero distance make this a point test at the cursor's world
                // position.
                RaycastHit2D hit = Physics2D.Raycast(rayPos, Vector2.zero, 0f, hitObject);

                if (hit.collider != null)
                {
                    objectHit = hit.collider.gameObject;

                    //show show build interface
                    if (hit.collider.tag == "Tower")
                    {
                        // Closes every other spot's menu first, so only one build menu is open at
                        // a time.
                        ShowOffInterface();
                        hit.collider.GetComponent<TowerPlace>().ShowBuildingInterface();

                        //show info to ui
                        TowerInfo towerInfo = hit.collider.GetComponent<TowerInfo>();
                        if (towerInfo.showInfo)
                        {
                            UIManager._instance.ShowInfoTower(towerInfo._id, towerInfo._attack, towerInfo._cooldown, towerInfo._rangeAttack, towerInfo._name);
                        }
                    }

                    //show info to ui
                    if (hit.collider.tag == "Enemy" || hit.collider.tag == "FlyEnemy")
                    {
                        EnemyInfo enemyInfo = hit.collider.GetComponent<EnemyInfo>();
                        if (enemyInfo.showInfo)
                        {
                            UIManager._instance.ShowInfoCharacter(enemyInfo._id, enemyInfo._attack, enemyInfo._shield, enemyInfo._speed, enemyInfo._name);
                        }
                    }

                    //new wave
                    if (hit.collider.tag == "NewWave")
                    {
                        GameManager._instance.StartWave();
                    }

                }
            }

            //drag camera
            if (objectHit == null)
            {
                ShowOffInterface();
                UIManager._instance.HidenInfo();

                cameraIsDragged = true;
                dragOrigin = Input.mousePosition;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (cameraIsDragged)
            {
                cameraIsDragged = false;
            }
        }

        if (cameraIsDragged)
        {

            // The offset is converted to viewport units, so a drag of half the screen width gives
            // 0.5 in x.
            Vector3 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition - dragOrigin);

            // The offset is measured from the press point, not the previous frame, so the camera
            // keeps moving each frame while the pointer stays away from that point.
            cameraControl.MoveX(-pos.x);
            cameraControl.MoveY(-pos.y);
        }
	}

    public void ShowOffInterface()
    {
        // Every object tagged Tower must carry a TowerPlace component, or the loop fails.
        GameObject[] towerPlace = GameObject.FindGameObjectsWithTag("Tower");

        foreach (GameObject tow in towerPlace)
        {
            tow.GetComponent<TowerPlace>().HidenBuildingInterface();
        }
    }
}
