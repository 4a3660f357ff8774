/*
 * Coroutine that blinks a renderer's material between white and a given color for a set duration,
 * then leaves it white.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class MMImage : MonoBehaviour {

	public static IEnumerator Flicker(Renderer renderer, Color flickerColor, float flickerSpeed, float flickerDuration)
	{
		Color initialColor = Color.white;
		
		float flickerStop = Time.time + flickerDuration;
		
		// Each cycle takes two flickerSpeed waits, so a speed of 0.1 and a duration of 1 give
		// about five cycles.
		while(Time.time < flickerStop)
		{
			// switch to white
			renderer.material.color = initialColor;
			yield return new WaitForSeconds(flickerSpeed);
			
			// switch the flicker color
			renderer.material.color = flickerColor;
			yield return new WaitForSeconds(flickerSpeed);
		}
		// reset the color to initial
		renderer.material.color = initialColor;
	}
}
