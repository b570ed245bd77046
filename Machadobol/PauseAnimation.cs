/*
 * Stops this object's sprite animation while the application is suspended and restarts it on
 * resume.
 */
using UnityEngine;

public class PauseAnimation : MonoBehaviour {

	void OnApplicationPause(bool pause) {
		if(pause) {
			transform.GetComponent<UISpriteAnimation>().enabled = false;
		}
		else {
			transform.GetComponent<UISpriteAnimation>().enabled = true;
		}
	}

}
