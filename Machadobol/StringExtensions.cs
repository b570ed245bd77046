/*
 * Typewriter coroutine that appends one character to the static CurrentText per delay; 10
 * characters over 2 s add one every 0.2 s.
 */
using UnityEngine;
using System.Collections;

public static class StringExtensions
{
    public static string CurrentText;

    public static IEnumerator Write(string text, float time)
    {
        float delay = time / text.Length;

        CurrentText = string.Empty;

        for(int i = 0; i < text.Length; ++i)
        {
            CurrentText += text[i];
            yield return new WaitForSeconds(delay);
        }
    }
}
