using UnityEngine;

/// <summary>
/// Replaces each placeholder descendant with a random fan prefab, keeping its position and scale.
/// </summary>
public class FanGroupInstantiator : MonoBehaviour 
{
	public GameObject[] possibleFans;

	void Start()
	{
		Transform[] transforms = GetComponentsInChildren<Transform>();
		foreach(Transform t in transforms)
		{
			// GetComponentsInChildren includes this transform itself, so it is skipped.
			if(t == transform)
				continue;

			int randomFan = Random.Range(0,possibleFans.Length);
			//Instantiate the atomized fan
			GameObject fan = (GameObject)Instantiate(possibleFans[randomFan], t.transform.position,
			                                         possibleFans[randomFan].transform.rotation);
			fan.transform.localScale = t.transform.localScale;
			//Destroy the children
			Destroy(t.gameObject);
			//Set the transform as the group parent
			fan.transform.parent = transform;
		}
		// Removes only this component once the group is built.
		Destroy(this);
	}
}
