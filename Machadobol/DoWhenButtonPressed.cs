/*
 * Polls the key each frame in a Task coroutine and runs the action once, on the first frame the
 * key is held; StopUpdate cancels the wait.
 */
using UnityEngine;
using System.Collections;

public class DoWhenButtonPressed {
	private Task t;
	
	public DoWhenButtonPressed(KeyCode key, System.Action action) {
		t = new Task(Update(key, action));
	}
	
	IEnumerator Update(KeyCode key, System.Action action) {
		while(true) {
			if(Input.GetKey(key) && action != null) {
				action();
				yield break;
			}
			
			yield return null;
		}
	}
	
	public void StopUpdate() {
		t.Stop();
	}
}
