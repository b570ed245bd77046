/*
 * Runs in an intermediate loading scene. CallNextScene stores the destination in a static field
 * and loads this scene. Its Start then waits a few frames, frees memory and loads the destination
 * asynchronously.
 */
using UnityEngine;
using System.Collections;

public class LoadingScreen : MonoBehaviour {
	public static string nextSceneName;

	IEnumerator Start() {
		yield return null;
		
		yield return null;
		
		System.GC.Collect();
		
		yield return Resources.UnloadUnusedAssets();
		
		System.GC.Collect();
		
		yield return Resources.UnloadUnusedAssets();
		
		yield return null;
		
		// With no stored name, as when the loading scene is opened directly, the character
		// selection screen is loaded.
		if(nextSceneName == null) {
			nextSceneName = "CharacterSelectionScreen";
		}
		
		Application.LoadLevelAsync(nextSceneName);
	}

	public static void CallNextScene(string name) {
		nextSceneName = name;
		Application.LoadLevel ("LoadingScene");
	}
}
