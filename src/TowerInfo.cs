/*
 * Inspector-set data for one tower: costs, display name and stats shown by the UI.
 */
using UnityEngine;

public class TowerInfo : MonoBehaviour
{
	public int priceBuild;
	public int priceSell;
	public string _name;
	public int _cooldown;
	public int _rangeAttack;
	public int _id;
	public int _attack;
	public bool showInfo;
}
