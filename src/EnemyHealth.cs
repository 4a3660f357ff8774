/*
 * Tracks an enemy's hit points. It flashes the sprite red on a hit that does not kill, and kills
 * the enemy when life reaches zero. A death pays the bounty, plays an explosion or a death
 * animation with sound, lowers GameManager's remaining-enemy count, and destroys the object two
 * seconds later.
 */
using UnityEngine;

public class EnemyHealth : MonoBehaviour {

    public int maxLife;
    public int currentLife;

    Animator _animator;

	public GameObject _explosion;

	public int coinForBonus;
	public AudioClip dieSound;

	// Use this for initialization
	void Start () {
		
        currentLife = maxLife;
        _animator = GetComponent<Animator>();
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void Damage(int damage)
    {
        // The enemy survives only while life stays above zero; life 5 with damage 5 goes to the
        // death branch.
        if(currentLife - damage > 0)
        {
            currentLife -= damage;

            StartCoroutine(MMImage.Flicker(GetComponent<SpriteRenderer>(), Color.red, 0.1f, 1f));
        }else
        {
            // Setting life to exactly 0 makes later currentLife > 0 checks by bullets, movement
            // and triggers skip this enemy, so Die runs once per enemy through this path.
            currentLife = 0;
            Die();
        }
    }
    void Die()
    {
		GameManager._instance.BonusCoin(coinForBonus, transform);

		// With an explosion prefab the sprite is hidden and the animator is not triggered; without
		// one the death animation and sound play instead.
		if (_explosion != null)
		{
			Instantiate(_explosion, transform.position, transform.rotation);
			GetComponent<SpriteRenderer>().enabled = false;
		}
		else
		{
			_animator.SetTrigger("Die");
			GetComponent<AudioSource>().PlayOneShot(dieSound);
		}
        GameManager._instance.remainEnemy--;

        Destroy(gameObject, 2f);
    }
}
