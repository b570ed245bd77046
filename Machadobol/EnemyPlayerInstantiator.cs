/*
 * Spawns enemy players from a prefab at random field positions after a random delay, and keeps the
 * live ones in currentlyInScene. Each EnemyPlayer removes itself from that list when destroyed.
 * The spawn Task pauses and resumes with the game, and it stops for good when the game ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class EnemyPlayerInstantiator : MonoBehaviour 
{
	public List<EnemyPlayer> currentlyInScene;
	public int minDelay = 10;
	public int maxDelay = 20;
	public int maxUnits;
	public GameObject prefab;

	Task coroutine;

	public static EnemyPlayerInstantiator instance;

	void Awake()
	{
	    // Set in Awake, so the instance and list exist before other objects' Start or OnDestroy
	    // use them.
	    instance = this;
	    currentlyInScene = new List<EnemyPlayer>();
	}

	void Start()
	{
        coroutine = new Task(this.InstantiateCoroutine());
		GameManager.OnGamePaused += OnGamePaused;
	}

	private void OnDisable()
	{
		GameManager.OnGamePaused -= OnGamePaused;
	}
	
	public void Instantiate()
	{
        // Instances are created, placed and tracked only while a player exists.
	    if (GameManager.player != null)
        {
	        EnemyPlayer p = ((GameObject)Instantiate(prefab)).GetComponent<EnemyPlayer>();
	        // This flag makes the enemy's Start play its appearing animation and particles.
	        p.posInstantiated = true;
	        p.transform.position = FieldAreas.GetRandomPositionOverField("Field") + Vector3.up * 0.4f;
	        currentlyInScene.Add(p);
	    }
	}

    IEnumerator InstantiateCoroutine()
    {
        while (true)
        {
            // Integer Random.Range excludes the maximum, so the defaults of 10 and 20 give waits
            // of 10 to 19 whole seconds.
            yield return new WaitForSeconds(UnityEngine.Random.Range(minDelay, maxDelay));
            this.Instantiate();
        }
    }

	private void OnGamePaused(bool paused, PauseReason reason)
	{
		if(reason == PauseReason.EndGame)
		{
			// EndGame stops the task on both pause and unpause, so spawning never resumes.
			this.coroutine.Stop();
		}
		else
		{
			if(paused)
			{
				this.coroutine.Pause();
			}
			else
			{
				this.coroutine.Unpause();
			}
		}
	}
}
