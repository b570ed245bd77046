using UnityEngine;

public class AudioController : MonoBehaviour {
	
	// Use this for initialization
	void Start () {

		//Seleciona o botão criado na GUI do player Character
		UIToggle soundButton = transform.GetComponentInChildren<UIToggle>();

		// Sound defaults to on; a stored 0 means muted, and the toggle starts active while muted.
		if (PlayerPrefs.GetInt("Sound", 1) == 0)
		{
			if (soundButton != null)
			{
				soundButton.startsActive = true;
			}
			AudioListener.volume = 0f;
		}
		else
		{
			if (soundButton != null)
			{
				soundButton.startsActive = false;
			}
			AudioListener.volume = 1f;
		}
	}
	
	/// <summary>
	/// Flips the stored setting and the global listener volume together.
	/// </summary>
	public void ToggleSound () {

		if (PlayerPrefs.GetInt("Sound", 1) == 0) {
			//Seta como ligado o áudio do jogo
			PlayerPrefs.SetInt("Sound", 1);
			AudioListener.volume = 1f;
		} else {
			PlayerPrefs.SetInt("Sound", 0);
			AudioListener.volume = 0f;
		}

	}
}
