/*
 * Shows the amount of a coin pickup as "+value".
 */
using UnityEngine;
using UnityEngine.UI;

public class Coin : MonoBehaviour {

    public int coinValue;
    public Text coinText;

	// Use this for initialization
	void Start () {
        // BonusCoin sets coinValue right after Instantiate, before Start runs, so the label shows
        // the awarded amount.
        coinText.text = "+" + coinValue.ToString();
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
