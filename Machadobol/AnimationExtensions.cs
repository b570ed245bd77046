/*
 * Plays a clip at the given speed, optionally from its end with negated speed so it runs in
 * reverse.
 */
using UnityEngine;
public static class AnimationExtensions
{
    public static void Play(this Animation anim, AnimationClip clip, float speed, bool startBackwards)
    {
        anim.clip = clip;
        string clipName = clip.name;
        anim[clipName].time = startBackwards ? anim[clipName].length : 0;
        anim[clipName].speed = startBackwards ? -speed : speed;
        anim.Play();
    }
}
