/*
 * Spawns a fight focus at the first player's position and pulls both players into it, then moves
 * any ball they carried to the focus. A static flag blocks further calls until a coroutine, run on
 * the instance set in Start, clears it after waiting one frame's delta time. This way, two callers
 * on the same pair in one frame create only one focus.
 */
using UnityEngine;
using System.Collections;

public class FightFocusAdder : MonoBehaviour 
{
	private static GameObject fightFocusPrefab;

	private static FightFocusAdder instance;

	void Start()
	{
		instance = this;
		fightFocusPrefab = Resources.Load("Prefabs/FightFocus") as GameObject;
	}

	static bool _canAdd = true;
	public static void AddNewFocus(MachadobolPlayer p1, MachadobolPlayer p2)
	{
		if(_canAdd)
		{
			_canAdd = false;

			Ball ball = null;

			GameObject t = (GameObject)Instantiate(fightFocusPrefab,new Vector3(p1.transform.position.x,1,p1.transform.position.z),Quaternion.identity);
			if(p1.IsCarryingBall) ball = p1.LeftBall();
			// If both players carried a ball, the second player's ball is the one moved.
			if(p2.IsCarryingBall) ball = p2.LeftBall();

			FightFocus.PullMachadobolPlayerToFight(p1, null);
			FightFocus.PullMachadobolPlayerToFight(p2, null);

			if(ball != null) ball.transform.position = t.transform.position;

			// A static method cannot start a coroutine by itself, so it borrows the scene
			// instance.
			instance.StartCoroutine(ResetAddPossibility());
		}
	}

	private static IEnumerator ResetAddPossibility()
	{
		yield return new WaitForSeconds(Time.deltaTime);
		_canAdd = true;
	}
}
