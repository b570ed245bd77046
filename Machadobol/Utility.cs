/*
 * Level values match build indices, so LastLoadedLevel casts Application.loadedLevel directly;
 * InstantiateTransform lazily creates one shared empty GameObject and moves it, returning the same
 * transform on every call.
 */
using UnityEngine;

public class Utility
{
    public enum Level { IntroScene = 0, MainMenu = 1, CharacterSelectionScreen = 2, LoadingScreen = 3, Gameplay = 4, GameOver = 5, Tutorial =6 }

    static Transform t;

    public static Level LastLoadedLevel
    {
        get { return (Level)Application.loadedLevel; }
    }

    public static Transform InstantiateTransform(Vector3 position)
    {
        if (t)
        {
            t.position = position;
            return t;
        }
        GameObject go = new GameObject();
        t = go.transform;
        t.position = position;
        return t;
    }
}
