/*
 * After a one-second entrance animation, repeatedly waits a random 6 to 12 seconds, plays a random
 * clip from clips, and disables the UIButton until that clip's length has passed.
 */
using UnityEngine;
using System.Collections;

public class AnimatePlayButton : MonoBehaviour {

	public AnimationClip[] clips;
	private UIButton buttonCmpnt;

	// Use this for initialization
	void Start () {
		buttonCmpnt = GetComponent<UIButton>();
		new Task(Play(6, 12));
	}

	IEnumerator Play(float minDelay, float maxDelay)
	{
		yield return new WaitForSeconds(1);
		animation.Play("PlayButtonEntrance");

		while(true)
		{
			yield return new WaitForSeconds(Random.Range(minDelay, maxDelay));

			buttonCmpnt.enabled = false;
			animation.clip = clips[Random.Range(0, clips.Length)];
			animation.Play();

			yield return new WaitForSeconds(animation.clip.length);
			buttonCmpnt.enabled = true;
		}
	}
}
