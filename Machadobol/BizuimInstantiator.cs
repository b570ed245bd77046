/*
 * Spawns one prefab instance at a time at random field positions, waiting a random delay between
 * minDelay and maxDelay before each spawn. After the delay it also waits until the previous
 * instance is gone. Game pause events pause and resume the spawning Task.
 */
using UnityEngine;
using System.Collections;

public class BizuimInstantiator : MonoBehaviour 
{
	public float minDelay;
	public float maxDelay;

	public GameObject bizuimPrefab;

	[HideInInspector] public Bizuim current;

	Task instantiateTask;

	void Start()
	{
		instantiateTask = new Task(this.Instantiate());
		current = null;

		GameManager.OnGamePaused += OnGamePaused;
	}

	private void OnDisable()
	{
		GameManager.OnGamePaused -= OnGamePaused;
	}

	IEnumerator Instantiate()
	{
		while(true)
		{
			yield return new WaitForSeconds(Random.Range(this.minDelay, this.maxDelay));

			// A destroyed Bizuim compares equal to null under Unity's overloaded operator, so
			// spawning resumes once the previous one has been destroyed.
			while(this.current != null)
			{
				yield return null;
			}

			// The new instance is placed one unit above a random point on the Field area.
			this.current = 
				(Instantiate(this.bizuimPrefab, FieldAreas.GetRandomPositionOverField("Field") + Vector3.up, this.bizuimPrefab.transform.rotation)as GameObject).GetComponent<Bizuim>();

			AudioCenter.PlayAttached("bizuwin_aparece", false, this.current.gameObject);
		}
	}

	void OnGamePaused(bool paused, PauseReason reason)
	{
		if(paused)
		{
			instantiateTask.Pause();
		}
		else
		{
			instantiateTask.Unpause();
		}
	}
}
