/*
 * Plays a staged logo intro: after half a second both axes appear and animate, the logo starts
 * halfway through the second axe's clip, and the ball starts at 80% of the logo's.
 */
using UnityEngine;
using System.Collections;

public class AnimateGameLogo : MonoBehaviour {

	public Transform axeOne;
	public Transform axeTwo;
	public Transform logo;
	public Transform ball;

	void Start () {
		new Task(Animate());
	}

	IEnumerator Animate()
	{
		yield return new WaitForSeconds(0.5f);
		axeOne.gameObject.SetActive(true);
		axeTwo.gameObject.SetActive(true);
		axeOne.animation.Play();
		axeTwo.animation.Play();
		yield return new WaitForSeconds(axeTwo.animation.clip.length * 0.5f);
		logo.gameObject.SetActive(true);
		logo.animation.Play();
		yield return new WaitForSeconds(logo.animation.clip.length * 0.8f);
		ball.gameObject.SetActive(true);
		ball.animation.Play();
	}
}
