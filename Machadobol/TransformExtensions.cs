/*
 * Coroutines that scale a transform toward a target at constant speed, stopping once within one
 * unit without snapping, and move it linearly to a target over a set time, snapping there at the
 * end.
 */
using UnityEngine;
using System.Collections;

public static class TransformExtensions
{
    public static IEnumerator Scale(this Transform t, Vector3 target, float speed)
    {
        Vector3 dir;
        do
        {
            dir = target - t.localScale;
            t.localScale += dir.normalized * (Time.deltaTime * speed);
            yield return null;
        } while (dir.sqrMagnitude > 1);
    }
    public static IEnumerator Move(this Transform t, Vector3 target, float time)
    {
        Vector3 diffVector3 = target - t.position;
        // The per-frame distance is fixed from the first frame: 10 units over 2 s at 0.02 s frames
        // moves 0.1 per step.
        float movementPerFrame = (Time.deltaTime * diffVector3.magnitude / time);
        Debug.Log(movementPerFrame);
        float counter = 0;
        while (counter < time)
        {
            t.position += diffVector3.normalized * movementPerFrame;
            yield return new WaitForSeconds(Time.deltaTime);
            counter += Time.deltaTime;
        }
        t.position = target;
    }
}
