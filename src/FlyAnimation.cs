using UnityEngine;

/// <summary>
/// Turns a flying enemy toward its travel direction by flipping the sign of its x scale, based on
/// the scale it had at start.
/// </summary>
public class FlyAnimation : MonoBehaviour {

    Animator _animator;
    float _localScale;

    // Use this for initialization
    void Start () {
        _animator = GetComponent<Animator>();
        _localScale = transform.localScale.x;
    }
	
	// Update is called once per frame
	void Update () {
        
	}

    /// <summary>
    /// Must run after Start, which caches the scale. UP and LEFT invert x, while DOWN and RIGHT
    /// keep the original sign. Unlike EnemyAnimation, y and z take the stored value without an
    /// absolute value, and no animator layers change.
    /// </summary>
    public void Flip(WayDirection.DIRECTION _direction)
    {

        switch (_direction)
        {
            case WayDirection.DIRECTION.DOWN:
                transform.localScale = new Vector3(_localScale, _localScale, _localScale);
                break;

            case WayDirection.DIRECTION.UP:
                transform.localScale = new Vector3(-_localScale, _localScale, _localScale);
                break;

            case WayDirection.DIRECTION.LEFT:
                transform.localScale = new Vector3(-_localScale, _localScale, _localScale);
                break;

            case WayDirection.DIRECTION.RIGHT:
                transform.localScale = new Vector3(_localScale, _localScale, _localScale);
                break;

            default:
                break;
        }

    }

}
