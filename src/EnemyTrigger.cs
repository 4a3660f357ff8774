using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a list of living enemies inside this trigger, matching enemyTag or, when it is not empty,
/// flyEnemyTag. Enemies are added on entry and removed on exit. Each frame the list is also cleaned
/// of destroyed or dead entries.
/// </summary>
public class EnemyTrigger : MonoBehaviour {

    public List<Transform> enemiesList;
    public string enemyTag;
    public string flyEnemyTag;

    // Use this for initialization
    void Start () {

        
    }
    
    // Update is called once per frame
    void Update () {

        if (enemiesList.Count > 0)
        {
            RemoveDieEnemy();
        }

        // The tower that holds this range attacks the first living enemy in it.
        if (enemiesList.Count > 0)
        {
            GetComponentInParent<SpawningBulletAttack>().Attack(enemiesList[0]);
        }
    }
    void OnTriggerEnter2D(Collider2D other)
    {
        // Enemies already at zero life are never added.
        if (other.tag == enemyTag && other.gameObject.GetComponent<EnemyHealth>().currentLife > 0)
        {
            enemiesList.Add(other.transform);
        }

        if (flyEnemyTag != string.Empty && other.tag == flyEnemyTag && other.gameObject.GetComponent<EnemyHealth>().currentLife > 0)
        {
            enemiesList.Add(other.transform);
        }
    }

    void OnTriggerStay2D(Collider2D other)
    {
    }

    void OnTriggerExit2D(Collider2D other)
    {
        // Exits by dead enemies are ignored here; RemoveDieEnemy removes those entries instead.
        if (other.tag == enemyTag && other.gameObject.GetComponent<EnemyHealth>().currentLife > 0)
        {
            enemiesList.Remove(other.transform);
        }

        if (flyEnemyTag != string.Empty && other.tag == flyEnemyTag && other.gameObject.GetComponent<EnemyHealth>().currentLife > 0)
        {
            enemiesList.Remove(other.transform);
        }
    }

    void RemoveDieEnemy()
    {
        for (int i = 0; i < enemiesList.Count; i++)
        {
            // Destroyed objects compare equal to null, so this check must come before
            // GetComponent.
            if (enemiesList[i] == null)
            {
                enemiesList.RemoveAt(i);
                // Stepping back keeps the index on the element that shifted into slot i after the
                // removal.
                i--;
                continue;
            }

            if (enemiesList[i].GetComponent<EnemyHealth>().currentLife == 0)
            {
                enemiesList.RemoveAt(i);
                i--;
            }
        }
    }
}
