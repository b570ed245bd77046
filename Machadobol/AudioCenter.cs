/*
 * A persistent singleton loads every AudioClip under the Resources folder "Sounds" into a
 * name-keyed dictionary and plays them through pooled AudioInstance objects. Play reuses the first
 * instance that isn't playing, or else instantiates audioInstancePrefab. Once the pool reaches
 * maxNumberOfSources, new instances destroy themselves after playing, and AudioInstance.OnDestroy
 * removes them through DestroyAudioInstance. PlayAttached instead plays on the target's own
 * AudioSource. Every static member reads the static instance, so Awake must have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioCenter : MonoBehaviour
{

    static AudioCenter instance;
    List<AudioInstance> sources;
    Dictionary<string, AudioClip> clips;
    int maxNumberOfSources;
    static List<AudioSource> pausedSources = new List<AudioSource>();
    public static bool IsInitialized { get { return instance != null; } }
    public GameObject audioInstancePrefab;


    public static int MaxNumberOfSources
    {
        get { return instance.maxNumberOfSources; }
        set { instance.maxNumberOfSources = value; }
    }

    void Awake()
    {
        instance = this;
        // Survives scene loads; a later AudioCenter's Awake would replace the static instance.
        DontDestroyOnLoad(this);
        ImportSounds("Sounds");
        maxNumberOfSources = 10;
        instance.sources = new List<AudioInstance>();
    }
    void ImportSounds(string path)
    {
        clips = new Dictionary<string, AudioClip>();
        Object[] asounds = Resources.LoadAll(path, typeof(AudioClip));
        foreach (Object s in asounds)
        {
            AudioClip sound = (AudioClip)s;
            // Add throws on a second clip with the same name, so clip names under Sounds must be
            // unique.
            clips.Add(sound.name, sound);
        }
    }

    /// <summary>
    /// Matches by current clip name, so instances whose clip was cleared by a fade or stop are not
    /// returned.
    /// </summary>
    public static AudioInstance[] GetInstancesByClipName(string name)
    {
        List<AudioInstance> ret = new List<AudioInstance>();
        foreach (AudioInstance ai in instance.sources)
        {
            if (ai.audio.clip != null && ai.audio.clip.name == name)
                ret.Add(ai);
        }
        return ret.ToArray();
    }
    public static void Play(string clipName, bool loop)
    {
        Play(clipName, loop, false);
    }
    public static void Play(string clipName, bool loop, bool destroyWhenDone)
    {
        Play(clipName, loop, destroyWhenDone, 1f);
    }
    public static void Play(string clipName, bool loop, bool destroyWhenDone, float volume)
    {
        // An unknown clip name throws KeyNotFoundException from the dictionary indexer.
        AudioClip c = instance.clips[clipName];

        AudioInstance source = GetAvailableSource();
        if (source == null)
        {
            AudioInstance newOne = (Instantiate(instance.audioInstancePrefab) as GameObject).GetComponent<AudioInstance>();
            newOne.audio.volume = volume;
            instance.sources.Add(newOne);
            // Count is read after Add: with the default limit of 10, the instance that brings the
            // pool to 10, and each one after it, is set to destroy itself when its clip ends,
            // which keeps the pool near the limit.
            newOne.Play(c, loop, destroyWhenDone || instance.sources.Count >= instance.maxNumberOfSources);
        }
        else
        {
            source.audio.volume = volume;
            source.Play(c, loop, destroyWhenDone);
        }
    }

    public static void PlayAttached(string clipName, bool loop, GameObject target)
    {
        if (!target.audio)
        {
            target.AddComponent<AudioSource>();
        }
		target.audio.clip = instance.clips[clipName];
        target.audio.loop = loop;
        target.audio.Play();
        // A looping clip keeps playing, so only one-shot clips are cleared once their length has
        // passed.
        if(!loop){
            new Task(SetClipToNull(target.audio.clip.length, target));
        }
    }
    static IEnumerator SetClipToNull(float clipLength, GameObject target){
        yield return new WaitForSeconds(clipLength);
        // A clip played on the target since then is left alone.
        if(target != null && !target.audio.isPlaying){
            target.audio.clip = null;
        }
    }

    /// <summary>
    /// The parameter shadows the static field, hence the AudioCenter-qualified access.
    /// </summary>
    public static void DestroyAudioInstance(AudioInstance instance)
    {
        AudioCenter.instance.sources.Remove(instance);
    }

    public static AudioInstance GetAvailableSource()
    {
        foreach (AudioInstance src in instance.sources)
        {
            // Available means not playing; the first such source in list order is returned.
            if (src.Available)
                return src;
        }
        return null;
    }

    public static IEnumerator Fade(AudioSource audio, float delay)
    {
        // The step is fixed from the first frame's deltaTime: volume 1 over 2 s at 0.02 s frames
        // drops 0.01 per frame, and the last lines force silence and clear the clip.
        float step = audio.volume * (Time.deltaTime / delay);
        float counter = 0;
        while (counter < delay)
        {
            if (audio == null)
                yield break;

            audio.volume -= step;
            yield return null;
            counter += Time.deltaTime;
        }
        audio.volume = 0f;
        audio.clip = null;
    }

    public static void PauseAllSounds()
    {
        AudioSource[] audios = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];
        // The list is rebuilt on each call, so only this call's paused sources are resumed later.
        pausedSources.Clear();

        foreach (AudioSource audio in audios)
        {
            // Sources with a BackgroundMusicPlayer keep playing, and only sources that were
            // playing are recorded, so Resume doesn't start silent ones.
            if (!audio.GetComponent<BackgroundMusicPlayer>() && audio.isPlaying)
            {
                audio.Pause();
                pausedSources.Add(audio);
            }
        }
    }

    /// <summary>
    /// Resumes only the sources that PauseAllSounds paused.
    /// </summary>
    public static void ResumeAllSounds()
    {
        foreach (AudioSource audio in pausedSources)
        {
            // Unity objects destroyed since the pause compare equal to null and are skipped.
            if (audio != null)
                audio.Play();
        }
        pausedSources.Clear();
    }

}
