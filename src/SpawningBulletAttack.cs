/*
 * Tower attack limited to one shot per cooldown: FixedUpdate fills a timer, Attack spends it, and
 * Fire spawns the bullet, passes damage and target, and plays animation and sound.
 */
using UnityEngine;

public class SpawningBulletAttack : MonoBehaviour
{
	public int damage = 1;
	public GameObject arrowPrefab;
	public Transform firePoint;
	public float cooldown = 1f;
	private Animator anim;
	public AudioClip attackSfx;


	private float cooldownCounter;

	void Awake()
	{
		anim = GetComponent<Animator>();
		// Starting full lets the first Attack fire at once.
		cooldownCounter = cooldown;
	}

	void FixedUpdate()
	{
		if (cooldownCounter < cooldown) {
			cooldownCounter += Time.fixedDeltaTime;
		}
	}

	public void Attack(Transform target)
	{
		// The timer resets even if Fire spawns nothing for a null or dead target.
		if (cooldownCounter >= cooldown) {
			cooldownCounter = 0f;
			Fire(target);
		}
	}

	public void Fire(Transform target)
	{
		if (target != null && 
			target.GetComponent<EnemyHealth>().currentLife > 0) 
		{
			// create bullet
			GameObject bulletGO = Instantiate(arrowPrefab, firePoint.position, firePoint.rotation);
			BaseBullet bullet = bulletGO.GetComponent<BaseBullet>();

			// seek target
			bullet.SetDamage(damage);
			bullet.Fire(target);
			if (anim != null) {
				anim.SetTrigger("Attack");
			}

			if (attackSfx != null) {
				GetComponent<AudioSource>().PlayOneShot(attackSfx);
			}
		}
	}
}
