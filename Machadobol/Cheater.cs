/*
 * Loads the GameOver scene on every frame the configured key is held, skipping the rest of the
 * match.
 */
using UnityEngine;

public class Cheater : MonoBehaviour {
	public KeyCode jumpToGameOver;
	
	void Update () {
		if(Input.GetKey(jumpToGameOver)) {
			Application.LoadLevel("GameOver");
		}
	}
}
