/*
 * Runs a three-page animated tutorial of sprite and key-glow demonstrations, with each page an
 * endless coroutine held in a Task. ChangePage stops the current page and its glow, starts the
 * chosen page's coroutine and slides a row of UI anchors to bring the page into view. The glow on
 * the key to press fades in and out through LoopAlpha in its own Task, held in keyGlow so it can
 * be stopped when the page moves on. Escape leads to the main menu.
 */
using UnityEngine;
using System.Collections;

public class TutorialHandler : MonoBehaviour {

	public PageOneElements pageOneElements;
	public PageTwoElements pageTwoElements;
	public PageThreeElements pageThreeElements;
	public UIAnchor[] anchors;
	/// <summary>
	/// The anchors' shared horizontal offset: 0 shows the first page, -1 the second.
	/// </summary>
	float anchorPosition;
	
	/// <summary>
	/// Only one page task and one glow task are held at a time, so the old one must be stopped
	/// before a new one is assigned.
	/// </summary>
	Task currentPage;
	Task keyGlow;

	void Start() {
		// The selection screen checks only that this key exists, so storing it records that the
		// tutorial was opened.
		PlayerPrefs.SetString("TUTORIAL_ACCESSED", string.Empty);
		currentPage = new Task(First());
	}

    public IEnumerator First() {
        while(true) {
            // Each loop shows the sprite facing one way with the D glow for 4 s, then mirrored by
            // a -1 x scale with the A glow for 4 s, so one cycle takes 8 s.
            pageOneElements.sprite.gameObject.transform.localScale = new Vector3(1,1,1);
            pageOneElements.aGlow.enabled = false;
            pageOneElements.dGlow.enabled = true;
            // The glow task is stopped before a new one is made, and when the page changes; otherwise
            // the blink loops would pile up.
            keyGlow = new Task(LoopAlpha(pageOneElements.dGlow, 0, 1, 1.5f));
            yield return new WaitForSeconds(4);
            
            pageOneElements.sprite.gameObject.transform.localScale = new Vector3(-1,1,1);
            pageOneElements.aGlow.enabled = true;
            pageOneElements.dGlow.enabled = false;
            keyGlow.Stop();
            keyGlow = new Task(LoopAlpha(pageOneElements.aGlow, 0, 1, 1.5f));
            yield return new WaitForSeconds(4);
            keyGlow.Stop();
        }
	}

    public IEnumerator Second() {
        // The space-bar glow stays enabled for the whole page; only its blinking task restarts
        // each cycle.
        pageTwoElements.spacebarGlow.enabled = true;
        while(true) {
            pageTwoElements.sprite.SetAnimation("BlueShotBackward", 0.1f, SpriteLoopMode.Once, true);
            keyGlow = new Task(LoopAlpha(pageTwoElements.spacebarGlow, 0, 1, 1.5f));
            // Waits frame by frame until the shot animation, played once, has finished.
            while(pageTwoElements.sprite.Playing) {
                yield return null;
            }
            pageTwoElements.sprite.SetAnimation("BlueIdleBackward", 0.15f, SpriteLoopMode.Loop, true);
            yield return new WaitForSeconds(2);
            keyGlow.Stop();
        }
    }

    public IEnumerator Third() {
        while(true) {
            pageThreeElements.playerSprite.SetAnimation("BlueRunBackwardWithBall", 0.05f, SpriteLoopMode.Loop, true);
            pageThreeElements.energyMarkerSprite.Visible = true;
            pageThreeElements.energyMarkerSprite.Color = new Color32 (197, 197, 231, 255);

            // Counts the marker frames down from the last to 0, one per second. A marker with 6
            // frames therefore takes 6 seconds to empty before the struck animation plays.
            for(int i = ASpriteDatabase.Instance.GetSprite("Marker").Frames.Length - 1; i >= 0 ; i--) {
                pageThreeElements.energyMarkerSprite.SetFrame("Marker", i);
                yield return new WaitForSeconds(1);
            }
            pageThreeElements.energyMarkerSprite.Visible = false;
            pageThreeElements.playerSprite.SetAnimation("BlueStruckBackward", 0.1f, SpriteLoopMode.Once, true);
            while(pageThreeElements.playerSprite.Playing) {
                yield return null;
            }
            pageThreeElements.playerSprite.SetAnimation("BlueIdleBackward", 0.1f, SpriteLoopMode.Loop, true);
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Starting at 1 lets (int)page - 1 serve as the zero-based page index.
    /// </summary>
    public enum TutorialPage { First = 1, Second, Third, Fourth, Fifth }
    [System.Serializable]
    public class PageOneElements {
        public ASpriteAnimator sprite;
        public UISprite aGlow;
        public UISprite dGlow;
    }
    [System.Serializable]
    public class PageTwoElements {
        public ASpriteAnimator sprite;
        public UISprite spacebarGlow;
    }
    [System.Serializable]
    public class PageThreeElements {
        public ASpriteAnimator playerSprite;
        public ASprite energyMarkerSprite;
    }

    public void ChangePage(string next) {
        // Enum.Parse accepts either a member name such as "Third" or its number as a string, "3".
        TutorialPage page = (TutorialPage)System.Enum.Parse(typeof(TutorialPage), next);

        // The anchor slide runs in its own Task. For Third the target is -(3 - 1) = -2, which
        // brings anchor 2 to offset 0.
        new Task(ChangeAnchorOffset(-((int)page-1), .4f));
        currentPage.Stop();
        if(keyGlow != null)
            keyGlow.Stop();
        // Fourth and Fifth move the anchors but start no page animation.
        switch(page) {
            case TutorialPage.First:
                currentPage = new Task(First());
                break;
            case TutorialPage.Second:
                currentPage = new Task(Second());
                break;
            case TutorialPage.Third:
                currentPage = new Task(Third());
                break;
        }
    }

    /// <summary>
    /// The step size is fixed from the frame time when the loop starts. From 0 to 1 over 1.5 s with
    /// a 0.02 s frame, the step is 0.02 / 1.5 ≈ 0.0133, about 75 steps each way. The fade up and
    /// back down repeats until the owning Task is stopped.
    /// </summary>
    public IEnumerator LoopAlpha(UISprite sprite, float from, float to, float time){
        float velocity = Time.deltaTime * (to - from) / time;
        while(true) {
            for(float f = from; f < to; f+= velocity) {
                sprite.alpha = f;
                yield return new WaitForSeconds(Time.deltaTime);
            }
            for(float f = to; f > from; f-= velocity) {
                sprite.alpha = f;
                yield return new WaitForSeconds(Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Anchor i is placed at i + x, so the anchors stay one unit apart and the whole row shifts
    /// with x.
    /// </summary>
    private void setAnchorOffsets(float x) {
        for(int i=0; i<anchors.Length; i++) {
            anchors[i].relativeOffset.x = i + x;
        }
        anchorPosition = x;
    }

    /// <summary>
    /// Moves the offset toward the target at a constant speed of distance divided by time per
    /// second. At the end it snaps to the target, removing any overshoot or shortfall from uneven
    /// frames. For example, going from 0 to -1 over 0.4 s moves -2.5 per second.
    /// </summary>
    public IEnumerator ChangeAnchorOffset(float target, float time){
        float distance = target - anchorPosition;
        float stepDistance = distance / time;
        float ellapsed = 0;
        while(ellapsed < time) {
            setAnchorOffsets(anchorPosition + stepDistance * Time.deltaTime);
            yield return null;
            ellapsed += Time.deltaTime;
        }
        setAnchorOffsets(target);
    }

    public enum TutorialAccessType { FromGameplay, FromCharSelectionScreen }
    public static TutorialAccessType AccessType;
    /// <summary>
    /// Goes back the way the tutorial was reached: opened from selection it leads on to gameplay,
    /// opened from gameplay it returns to character selection.
    /// </summary>
    private void SkipTutorial() {
        switch (AccessType) {
            case TutorialAccessType.FromCharSelectionScreen:
                LoadingScreen.CallNextScene("Gameplay");
                break;
            case TutorialAccessType.FromGameplay:
                LoadingScreen.CallNextScene("CharacterSelectionScreen");
                break;
        }
    }

    /// <summary>
    /// Appends the suffix, so "BlueIdleBackward" becomes "BlueIdleBackwardTutorial".
    /// </summary>
    static string ConvertToTutorialSprite(string normalName) {
        return normalName + "Tutorial";
    }
	
	void Update () {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			LoadingScreen.CallNextScene("MainMenu");
		}
	}
}
