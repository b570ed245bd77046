/*
 * Keeps a static handle to the latest enabled instance, cleared on destroy, plus a started flag
 * Awake resets.
 */
using UnityEngine;

public class AnimationBallController : MonoBehaviour 
{
	public static AnimationBallController instance;
	public bool alreadyGameStarted;

	void OnEnable()
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		instance = null;
	}

	void Awake()
	{
		instance = this;
		alreadyGameStarted = false;
	}
}
