/*
 * Cycles through this object's children as animation frames. Only one child's renderer is shown at
 * a time, and the loop started in Start moves to the next child every interval seconds, without
 * end.
 */
using UnityEngine;
using System.Collections;

public class FansController : MonoBehaviour {

	private GameObject[] frames;

	public float interval = 0.1f;
	
	void Awake () {

		// Frames are captured once in Awake, so children added later are never animated.
		frames = new GameObject[transform.childCount];
		for(int i = 0; i < transform.childCount; i ++)
		{
			frames[i] = transform.GetChild(i).gameObject;
		}
	}
	
	// Use this for initialization
	void Start () {
		new Task(AnimationCrt());
	}

	private IEnumerator AnimationCrt()
	{
		while(true)
		{
			for(int i = 0; i < frames.Length; i ++)
			{
				SetFrameEnabled(i);
				yield return new WaitForSeconds(interval);
			}
		}
	}

	private void SetFrameEnabled(int index)
	{
		for(int i = 0; i < frames.Length; i ++)
		{
			frames[i].renderer.enabled = (index == i);
		}
	}
}
