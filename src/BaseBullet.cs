/*
 * Contract a projectile component implements: stored damage plus firing at a target.
 */
using UnityEngine;

public interface BaseBullet
{
	void SetDamage(int damage);
	int GetDamage ();
	void Fire(Transform target);
}
