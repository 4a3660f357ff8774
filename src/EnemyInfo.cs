/*
 * Inspector-set stats for an enemy, read by damage, path and info-panel code.
 */
using UnityEngine;

public class EnemyInfo : MonoBehaviour {

	public int _speed;
	public int _shield;
	public int _id;
	public int _attack;
	public bool showInfo;
	public string _name;

}
