/*
 * Flings objects with the filter tag toward target when they enter the sphere trigger. Speed grows
 * with the cube of distance: at 2 units away the velocity magnitude is 8.
 */
using UnityEngine;

[RequireComponent(typeof(SphereCollider))]
public class GoalForceField : MonoBehaviour 
{
	public string tagFilter;
	public Transform target;

	void OnTriggerEnter(Collider c)
	{
		if(c.CompareTag(tagFilter))
		{
			Vector3 relative = target.position - c.transform.position;
			c.transform.rigidbody.velocity = relative * relative.sqrMagnitude;
		}
	}
}
