/*
 * Serializable group of three enemy tuning values, editable inline in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class EnemyProperties  {
    public float minDistanceToTryShot;
    public float runSpriteInterval;
    public float minAngleToRotateTowardsPlayer;
}
