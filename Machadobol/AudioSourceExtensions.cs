/*
 * Extension coroutines for AudioSource: playing by category, with music gated by
 * GameOptions.Music; linear volume ramps; and a cross-fade that fades out, switches to a looping
 * clip through AudioCenter.PlayAttached, then fades back in.
 */
using UnityEngine;
using System.Collections;

public static class AudioSourceExtensions
{
    public enum Sound { Audio, Music }
    public static void Play(this AudioSource audio, AudioClip clip, Sound sound)
    {
        switch (sound)
        {
            case Sound.Audio:
                if (audio)
                {
                    audio.clip = clip; audio.Play();
                }
                break;
            case Sound.Music:
                if (GameOptions.Music)
                {
                    audio.clip = clip; audio.Play();
                }
                break;
		}
    }
    public static IEnumerator ChangeVolumeOverTime(this AudioSource a, float yieldBefore, float initialVolume, float final, float duration)
    {
        float change = final - initialVolume;
        a.volume = initialVolume;
        yield return new WaitForSeconds(yieldBefore);
        // The step is computed once after the wait: 0 to 1 over 2 s at 0.02 s frames adds 0.01 per
        // frame, and the final volume is set exactly at the end.
        float step = Time.deltaTime * change / duration;
        float count = 0;
        while (count < duration)
        {
            a.volume += step;
            yield return null;
            count += Time.deltaTime;
        }
        a.volume = final;
    }

    public static IEnumerator ChangeBetweenClips(this AudioSource a, string targetClip, float time, float finalVolume)
    {
        float change = -a.volume;

        while (a.volume > 0)
        {
            // Each frame removes the original volume times deltaTime over half the time, so the
            // fade-out takes about time/2 and the fade-in below takes the other half.
            a.volume += change * Time.deltaTime / (time / 2);
            yield return null;
        }
        a.volume = 0;
        AudioCenter.PlayAttached(targetClip, true, a.gameObject);
        Task t = new Task(a.ChangeVolumeOverTime(0, 0, finalVolume, time / 2));
        // Waits for the fade-in Task so the caller's coroutine ends only once the volume reaches
        // finalVolume.
        while (t.Running)
        {
            yield return null;
        }
    }

    public static IEnumerator Fade(this AudioSource a, float time)
    {
        float step = Time.deltaTime * -a.volume / time;
        while (a.volume > 0)
        {
            a.volume += step;
            yield return null;
        }
    }
}
