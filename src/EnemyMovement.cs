using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walks an enemy along the children of the object tagged Path, in child order. Reaching the last
/// point costs the base life equal to the enemy's attack and counts the enemy as gone. A dead enemy
/// stops where it is. In both cases the object is destroyed three seconds later.
/// </summary>
public class EnemyMovement : MonoBehaviour {

	public List<Transform> movePath;
	int currentPoint;
	public float moveSpeed;

	EnemyAnimation enemyAnimation;
	EnemyHealth enemyHealth;

	bool isStop;

	// Use this for initialization
	void Start () {

		// Appends the path points to any entries already in the list, so the path must be
		// collected before the first Update indexes movePath.
		GetMovePoint();
		currentPoint = 0;
		enemyAnimation = GetComponent<EnemyAnimation>();
		enemyHealth = GetComponent<EnemyHealth>();
		isStop = false;
	}
	
	// Update is called once per frame
	void Update () {
        if (enemyHealth.currentLife > 0)
        {
            transform.position = Vector2.MoveTowards(transform.position, movePath[currentPoint].position, Time.deltaTime * moveSpeed);
            // Copies y into z so that depth follows vertical position.
            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y);

            Vector2 pos = new Vector2(this.transform.position.x, this.transform.position.y);
            Vector2 waypoint = new Vector2(movePath[currentPoint].position.x, movePath[currentPoint].position.y);

            // The exact comparison works because MoveTowards lands exactly on the target once it
            // is within one step.
            if (pos == waypoint)
            {
                // isStop makes the base damage and the count decrease happen once, because the
                // enemy stays on the final point in later frames.
                if (currentPoint == (movePath.Count - 1) & !isStop)
                {
                    GameManager._instance.DamageLife(GetComponent<EnemyInfo>()._attack);
					GameManager._instance.remainEnemy--;
					// Gone from the game: towers and bullets skip it, so it is not killed and counted again.
					enemyHealth.currentLife = 0;

                    isStop = true;
                    StopMove();
                }

                if (currentPoint < (movePath.Count - 1))
                {
                    // The direction stored on the point just reached sets the facing for the next
                    // leg.
                    if (enemyAnimation != null)
                    {
                        enemyAnimation.Flip(movePath[currentPoint].GetComponent<WayDirection>().currentDirection);
                    }else
                    {
                        GetComponent<FlyAnimation>().Flip(movePath[currentPoint].GetComponent<WayDirection>().currentDirection);
                    }
                    currentPoint++;
                }
            }

            //stop
            if (currentPoint >= movePath.Count)
            {
                StopMove();
            }
        }else
        {
            StopMove();
        }
    }
    void GetMovePoint()
    {
        Transform pointParent = GameObject.FindGameObjectWithTag("Path").transform;

        for (int i = 0; i < pointParent.childCount; i++)
        {
            movePath.Add(pointParent.GetChild(i));
        }
    }
    //stop
    void StopMove()
    {
        moveSpeed = 0;
        Destroy(gameObject, 3f);

    }
}
