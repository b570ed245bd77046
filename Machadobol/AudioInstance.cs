/*
 * Wraps the required AudioSource for pooling by AudioCenter. Available is true whenever it isn't
 * playing, Play sets the clip and loop and can schedule self-destruction, and Stop fades the
 * volume out. OnDestroy removes it from AudioCenter's list.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class AudioInstance : MonoBehaviour
{

    public bool Available { get { return !audio.isPlaying; } }
    public AudioSource Source { get { return audio; } }

    public AudioInstance() { }

    public void Play(AudioClip clip, bool loop)
    {
        Play(clip, loop, false);
    }

    public void Play(AudioClip clip, bool loop, bool destroyWhenDone)
    {
        audio.clip = clip;
        audio.loop = loop;
        audio.Play();

        if (destroyWhenDone)
        {
            if (loop)
            {
                Debug.LogWarning("This is a looping clip. The option 'destroyWhenDone' doesn't make any effect, since the sound will never stop playing");
            }
            else
            {
                // Destroy is delayed by the playing time, clip length divided by pitch.
                Destroy(gameObject, clip.length / audio.pitch);
            }
        }
    }

    public void Stop(float delay)
    {
        StartCoroutine(_Stop(delay));
    }

    IEnumerator _Stop(float delay)
    {
        // The step is fixed from the first frame: volume 0.8, delay 1 s and 0.02 s frames give
        // 0.016 per frame. At the end the volume is forced to 0 and the clip is cleared.
        float step = audio.volume * (Time.deltaTime / delay);
        float counter = 0;
        while (counter < delay)
        {
            audio.volume -= step;
            yield return null;
            counter += Time.deltaTime;
        }
        audio.volume = 0f;
        audio.clip = null;
    }

    void OnDestroy()
    {
        AudioCenter.DestroyAudioInstance(this);
    }
}
