/*
 * Runs a five-page scrolling tutorial. Every frame, the page centred by the scroll view decides
 * which navigation buttons show and which coroutine animations run. Two flags, activatingGlow and
 * changingSprite, mark that a page's coroutine is already running. Each coroutine clears its flag
 * when it ends, so Update starts it again and the animation repeats. The page buttons and
 * application suspension stop all coroutines and clear both flags, letting the next page start its
 * own.
 */
using UnityEngine;
using System.Collections;

public class TutorialController : MonoBehaviour {

	public Transform Pages, Buttons;
	Transform prevButton, nextButton, skipButton, playButton;
	UICenterOnChild tutorialScroll;
	/// <summary>
	/// Zero-based page index; the page objects are named from "1" upward.
	/// </summary>
	int vectorPosition;
	Transform animationCorrida, animationGolpeado, animationVida, animationIdle, animationArremesso, animationRun;
	Transform glowA, glowD, glowSpace;
	UISprite vida;
	bool activatingGlow, changingSprite;
	bool gamePaused;

	/// <summary>
	/// Coroutines are stopped while suspended and their flags cleared, so the page's animations
	/// start again on resume.
	/// </summary>
	void OnApplicationPause(bool pause) {
		gamePaused = pause;
		if(gamePaused) {
			StopAllCoroutines();
			activatingGlow = changingSprite = false;
		}
	}

	void Start () {
		tutorialScroll = Pages.GetComponent<UICenterOnChild>();
		glowA = Pages.FindChild("1").FindChild ("Left").FindChild("Glow");
		glowD = Pages.FindChild("1").FindChild ("Right").FindChild("Glow");
		glowSpace = Pages.FindChild("2").FindChild ("Shoot").FindChild("Glow");
		animationRun = Pages.FindChild("1").FindChild("Animation");
		vectorPosition = 0;
		animationCorrida = Pages.FindChild("3").FindChild("AnimationCorrida");
		animationGolpeado = Pages.FindChild("3").FindChild("AnimationGolpeado");
		animationVida = Pages.FindChild("3").FindChild("AnimationVida");
		vida = animationVida.GetComponent<UISprite>();
		prevButton = Buttons.FindChild("ButtonPrev");
        nextButton = Buttons.FindChild("ButtonNext");
		skipButton = Buttons.FindChild("ButtonSkip");
		playButton = Buttons.FindChild("ButtonPlay");
		animationIdle = Pages.FindChild("2").FindChild("AnimationIdle");
		animationArremesso = Pages.FindChild("2").FindChild("AnimationArremesso");
	}

	void Update () {
        // Returning early while suspended keeps the stopped animations from being restarted before
        // resume.
        if(gamePaused)
            return;
		// The centred page's name is parsed as a number, so a page named "3" gives index 2; a
		// non-numeric name would throw.
		vectorPosition = System.Convert.ToInt32(tutorialScroll.centeredObject.name) - 1;

		if (vectorPosition == 0) {
				prevButton.gameObject.SetActive (false);
		} else {
				prevButton.gameObject.SetActive (true);
		}
		
		// The last page, index 4, swaps next and skip for play.
		if(vectorPosition == 4){
			nextButton.gameObject.SetActive(false);
			skipButton.gameObject.SetActive(false);
			playButton.gameObject.SetActive(true);
		}
		else{
			skipButton.gameObject.SetActive(true);
			playButton.gameObject.SetActive(false);
			nextButton.gameObject.SetActive(true);
		}

		// The flag keeps a glow from being restarted every frame while one is running; pages 0 and
		// 1 share it.
		if(vectorPosition == 0 && !activatingGlow) {
			StartCoroutine(GlowAD());
			activatingGlow = true;
		}
		else if(vectorPosition == 1 && !activatingGlow) {
			StartCoroutine(GlowSpace());
			activatingGlow = true;
		}
		
		// Page 1 runs its throw animation alongside the space-bar glow, because the two use
		// different flags.
		if(!changingSprite && vectorPosition == 1) {
			StartCoroutine(ChangeSpritePage02());
			changingSprite = true;
		}
		if(!changingSprite && vectorPosition == 2) {
			changingSprite = true;
			// The life bar is reset to its first sprite, because ChangeSpritePage03 waits for it
			// to reach "vida_6".
			animationVida.gameObject.SetActive(true);
			vida.spriteName = "vida_1";
			StartCoroutine(ChangeSpritePage03());
		}
	}

	/// <summary>
	/// Blinks the A glow six times, 0.2 s on and 0.2 s off, and turns the run animation to 0
	/// degrees. It then blinks D six times and turns the animation back to 180 degrees. One cycle
	/// takes about 0.5 + 2.4 + 2.4 = 5.3 seconds.
	/// </summary>
	IEnumerator GlowAD() {
		yield return new WaitForSeconds(.5f);
		animationRun.GetComponent<UISpriteAnimation>().enabled = true;
		int aux = 0;
		
		while(aux<6) {
			glowA.gameObject.SetActive(true);
			yield return new WaitForSeconds(.2f);
			glowA.gameObject.SetActive(false);
			yield return new WaitForSeconds(.2f);
			aux++;
		}

		animationRun.transform.localEulerAngles = new Vector3(0,0,0);

		aux = 0;
		while(aux<6) {
			glowD.gameObject.SetActive(true);
			yield return new WaitForSeconds(.2f);
			glowD.gameObject.SetActive(false);
			yield return new WaitForSeconds(.2f);
			aux++;
		}

		animationRun.transform.localEulerAngles = new Vector3(0,180,0);

		activatingGlow = false;
	}
	
	/// <summary>
	/// After a half-second pause, thirty blinks of 0.4 s keep the space-bar glow going for about
	/// 12.5 seconds before Update restarts it.
	/// </summary>
	IEnumerator GlowSpace(){
		yield return new WaitForSeconds(.5f);
		int aux = 0;
		while(aux<30) {
			glowSpace.gameObject.SetActive(true);
			yield return new WaitForSeconds(.2f);
			glowSpace.gameObject.SetActive(false);
			yield return new WaitForSeconds(.2f);
			aux++;
		}
		
		activatingGlow = false;
	}

	/// <summary>
	/// Stopping the old page's animations and clearing both flags lets the new page start its own
	/// on the next Update.
	/// </summary>
	public void MoveNextPage() {
		StopAllCoroutines();
		activatingGlow = false;
		changingSprite = false;
		vectorPosition++;
		// Page names are one-based: from index 1 the index becomes 2 and the page named "3" is
		// centred. The index is not bounded here; Update hides the end buttons, which keeps it
		// between 0 and 4.
		string nextCenter = (vectorPosition + 1).ToString();
		tutorialScroll.CenterOn(Pages.FindChild(nextCenter));
	}

	public void MovePrevPage() {
		StopAllCoroutines();
		activatingGlow = false;
		changingSprite = false;
		vectorPosition--;
		string prevCenter = (vectorPosition + 1).ToString();
		tutorialScroll.CenterOn(Pages.FindChild(prevCenter));
	}

	/// <summary>
	/// After 2 s of idle, shows the throw animation for 0.7 s and then returns to idle.
	/// </summary>
	IEnumerator ChangeSpritePage02() {
		yield return new WaitForSeconds(2);
		animationIdle.gameObject.SetActive(false);
		animationArremesso.gameObject.SetActive(true);
		yield return new WaitForSeconds(0.7f);
		animationIdle.gameObject.SetActive(true);
		animationArremesso.gameObject.SetActive(false);
		
		changingSprite = false;
	}
	
	/// <summary>
	/// Polls every 0.2 s until the life sprite reaches "vida_6". It then hides the bar and shows
	/// the hit animation in place of the run for one second.
	/// </summary>
	IEnumerator ChangeSpritePage03() {
		while(vida.spriteName != "vida_6") {
			yield return new WaitForSeconds(0.2f);
		}
		animationVida.gameObject.SetActive(false);
		animationCorrida.gameObject.SetActive(false);
		animationGolpeado.gameObject.SetActive(true);
		yield return new WaitForSeconds(1f);
		animationCorrida.gameObject.SetActive(true);
		animationGolpeado.gameObject.SetActive(false);
		changingSprite = false;
	}

	/// <summary>
	/// Skipping and finishing both lead to the same scene.
	/// </summary>
	public void skipTutorial(){
		LoadingScreen.CallNextScene("GamePlay");
	}

	public void playGame(){
		LoadingScreen.CallNextScene("GamePlay");
	}

}
