/*
 * Coroutine that fades a UIPanel's alpha linearly over a duration, with the per-frame step fixed
 * from the first frame and the target set exactly at the end.
 */
using UnityEngine;
using System.Collections;

public static class GameObjectExtensions
{
    public static IEnumerator LerpAlpha(this UIPanel t, float from, float to, float duration)
    {
        t.alpha = from;
        float change = to - from;
        float step = (change * Time.deltaTime) / duration;
        float count = 0;
        while (count < duration)
        {
            t.alpha += step;
            yield return null;
            count += Time.deltaTime;
        }
        t.alpha = to;
    }
}
