/*
 * Gives a short-lived hit to every living enemy that enters its trigger, with the damage reduced
 * by that enemy's shield. The object destroys itself half a second after it starts.
 */
using UnityEngine;

public class BladeBullet : MonoBehaviour, BaseBullet
{
	private int damage;

	// Use this for initialization
	void Start () {
		Destroy(gameObject, 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.gameObject.tag == "Enemy" && col.gameObject.GetComponent<EnemyHealth>().currentLife > 0)
        {
            int enemyShield = col.gameObject.GetComponent<EnemyInfo>()._shield;
	
            // Shield removes a tenth of the damage per point, rounded down: damage 20 against
            // shield 3 gives 20 − 0.3 × 20 = 14.
            col.gameObject.GetComponent<EnemyHealth>().Damage(Mathf.FloorToInt(this.damage - (enemyShield / 10.0f) * this.damage));
        }
	}

	public void SetDamage(int damage)
    {
        this.damage = damage;
    }

    public int GetDamage()
    {
        return this.damage;
    }

    public void Fire(Transform target)
    {
        
    }
}
