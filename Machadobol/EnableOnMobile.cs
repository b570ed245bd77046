/*
 * On Start, activates every ObjectsToEnable entry, then deactivates ObjectsToDisable, so an object
 * in both lists ends inactive.
 */
using UnityEngine;

public class EnableOnMobile : MonoBehaviour {

	public GameObject[] ObjectsToEnable;
	public GameObject[] ObjectsToDisable;
	
	public void Start () 
	{
		for(int i = 0; i < ObjectsToEnable.Length; i++)
			ObjectsToEnable[i].SetActive(true);		

		for(int i = 0; i < ObjectsToDisable.Length; i++)
			ObjectsToDisable[i].SetActive(false);
	}
}
