/*
 * Spawns at most one friendly helper at a time, one unit above a random point of the area named
 * Field, and only while enemies are in the scene. A coroutine tries this every interval seconds.
 * It is created paused in Start and then follows the game pause event, so nothing spawns before
 * the first unpause.
 */
using UnityEngine;
using System.Collections;

public class FriendlyPlayerInstantiator : MonoBehaviour 
{
	public static FriendlyPlayerInstantiator instance;

	public GameObject prefab;
	public float interval;

	private FriendlyPlayer current;
	private Task instantiateTask;

	void Start()
	{
		FriendlyPlayerInstantiator.instance = this;
		instantiateTask = new Task(InstantiateCrt());
		instantiateTask.Pause();
		GameManager.OnGamePaused += OnGamePaused;
	}

	void OnDisable()
	{
		GameManager.OnGamePaused -= OnGamePaused;
	}

	private void OnGamePaused(bool paused, PauseReason reason)
	{
		if(paused) instantiateTask.Pause();
		else instantiateTask.Unpause();
	}

	public void Instantiate()
	{
		// The Unity null check on current turns false once the helper is destroyed, which allows
		// the next spawn.
		if(!current && EnemyPlayerInstantiator.instance.currentlyInScene.Count > 0)
		{
			current = ((GameObject)Instantiate(prefab,FieldAreas.GetRandomPositionOverField("Field")
			                                   + Vector3.up,prefab.transform.rotation)).GetComponent<FriendlyPlayer>();
		}
	}

	private IEnumerator InstantiateCrt()
	{
		while(true)
		{
			yield return new WaitForSeconds(interval);
			Instantiate();
		}
	}
}
