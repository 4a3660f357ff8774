/*
 * Moves a projectile from where it was fired toward a target each physics step, optionally lifted
 * into an arc, and turns it to face its motion. Fire must run first because it fetches the sprite
 * and sets the start and aim points that FixedUpdate reads. On arrival the projectile deals
 * shield-reduced damage, spawns an explosion and removes itself.
 */
using UnityEngine;

public class Bomb : MonoBehaviour, BaseBullet {

    [HideInInspector]
    private int damage = 1;
    public bool freezeRotation;
    public float lifeTime = 3;
    public float speed = 3f;
    public float speedUpOverTime = 0.5f;
    public float hitDistance = 0.2f;
    public float ballisticOffset = 0.5f;
    public bool aoeDamageOnly;
    /// <summary>
    /// Start of the flight; the lerp and the arc are both measured from this point.
    /// </summary>
    Vector2 originPoint;
    Transform target;
    Vector2 aimPoint;
    /// <summary>
    /// Point on the straight line to the aim; the drawn position is this point plus the arc lift.
    /// </summary>
    Vector2 myVirtualPosition;
    Vector2 myPreviousPosition;
    float counter;
    SpriteRenderer sprite;

	public GameObject explosion;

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
        sprite = GetComponent<SpriteRenderer>();
        // Kept hidden until the first FixedUpdate has placed and rotated the projectile.
        sprite.enabled = false;

        originPoint = myVirtualPosition = myPreviousPosition = transform.position;
        this.target = target;
        aimPoint = target.position;
        // Fallback lifetime, so a projectile that never gets within hitDistance is still removed.
        Destroy(gameObject, lifeTime);
    }

    void FixedUpdate()
    {
        counter += Time.fixedDeltaTime;
        // Speed grows each step by fixedDeltaTime × speedUpOverTime, so the projectile
        // accelerates.
        speed += Time.fixedDeltaTime * speedUpOverTime;
        if (target != null)
        {
            // Tracks a moving target; if the target is destroyed, the last known position stays as
            // the aim.
            aimPoint = target.position;
        }
        Vector2 axis = aimPoint - originPoint;
        // Measured before myVirtualPosition advances, so the hit test below uses the previous
        // step's distance.
        Vector2 aimDisplacement = aimPoint - myVirtualPosition;
        myVirtualPosition = Vector2.Lerp(originPoint, aimPoint, counter * speed / axis.magnitude);
        transform.position = AddBallisticOffset(axis.magnitude, aimDisplacement.magnitude);
        LookAtDirection2D((Vector2)transform.position - myPreviousPosition);
        myPreviousPosition = transform.position;
        sprite.enabled = true;
        if (aimDisplacement.magnitude <= hitDistance)
        {
            if (target != null)
            {
                // A destroyed target or aoeDamageOnly skips the damage; the explosion is spawned
                // either way.
                if (!aoeDamageOnly && target.GetComponent<EnemyHealth>().currentLife > 0)
                {
                    int targetShield = target.GetComponent<EnemyInfo>()._shield;
                    target.GetComponent<EnemyHealth>().Damage(Mathf.FloorToInt(this.damage - (targetShield / 10.0f) * this.damage));
                }
            }
            Instantiate(explosion, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
    void LookAtDirection2D(Vector2 direction)
    {
        if (!freezeRotation)
        {
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
        }
    }
    Vector2 AddBallisticOffset(float originDistance, float distanceToAim)
    {
        if (ballisticOffset > 0)
        {
            // The lift follows sin(π × progress), so it is zero at both ends and highest halfway.
            // For example, originDistance 4 and distanceToAim 2 give sin(π/2) = 1, times 4 and
            // ballisticOffset 0.5, which lifts the point 2 units.
            float trajectory = Mathf.Sin(Mathf.PI * ((originDistance - distanceToAim) / originDistance));
            trajectory *= originDistance;
            return myVirtualPosition + ballisticOffset * trajectory * Vector2.up;
        }
        return myVirtualPosition;
    }
}
