/*
 * Shows one of two crowd roots during Awake, chosen by type: Animated turns on the animated root
 * and turns off the static one, and Static does the reverse.
 */
using UnityEngine;

public class FansHandler : MonoBehaviour 
{
	public enum FansType{ Animated, Static }
	public FansType type;

	public GameObject animatedFansRoot;
	public GameObject staticFansRoot;

	// Use this for initialization
	void Awake () 
	{
		switch(type)
		{
		case FansType.Animated:
			animatedFansRoot.SetActive(true);
			staticFansRoot.SetActive(false);
			break;
		case FansType.Static:
			animatedFansRoot.SetActive(false);
			staticFansRoot.SetActive(true);
			break;
		}
	}
}
