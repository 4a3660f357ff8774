/*
 * Turns a walking enemy toward its travel direction by flipping the sign of its x scale. It can
 * also switch animator layer 1 on or off to swap between sets of poses.
 */
using UnityEngine;

public class EnemyAnimation : MonoBehaviour {

    Animator _animator;
    float _localScale;

    public bool multiLayer;

	// Use this for initialization
	void Start () {
        _animator = GetComponent<Animator>();
        // The starting x scale is stored once, so repeated flips restore this value instead of
        // compounding.
        _localScale = transform.localScale.x;
    }
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Must run after Start, since it uses the cached animator and scale. DOWN and RIGHT keep the
    /// original x sign, while UP and LEFT invert it. Layer 1 gets full weight for DOWN and LEFT and
    /// zero weight for UP and RIGHT. The y and z scales take the absolute value of the stored x.
    /// </summary>
    public void Flip(WayDirection.DIRECTION _direction)
    {

        switch (_direction)
        {
            case WayDirection.DIRECTION.DOWN:
                if (multiLayer) { _animator.SetLayerWeight(1, 1); }
                transform.localScale = new Vector3(_localScale, Mathf.Abs(_localScale), Mathf.Abs(_localScale));
                break;

            case WayDirection.DIRECTION.UP:
                if (multiLayer) { _animator.SetLayerWeight(1, 0); }
                transform.localScale = new Vector3(-_localScale, Mathf.Abs(_localScale), Mathf.Abs(_localScale));
                break;

            case WayDirection.DIRECTION.LEFT:
                if (multiLayer) { _animator.SetLayerWeight(1, 1); }
                transform.localScale = new Vector3(-_localScale, Mathf.Abs(_localScale), Mathf.Abs(_localScale));
                break;

            case WayDirection.DIRECTION.RIGHT:
                if (multiLayer) { _animator.SetLayerWeight(1, 0); }
                transform.localScale = new Vector3(_localScale, Mathf.Abs(_localScale), Mathf.Abs(_localScale));
                break;

            default:
                break;
        }

    }
}
