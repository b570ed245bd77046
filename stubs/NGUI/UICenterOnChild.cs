// Stand-in for NGUI, which can't be had here: UICenterOnChild, which keeps one child of a scroll view centred.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	void Start()
	{
		if (mCenteredObject == null && transform.childCount > 0)
			CenterOn(transform.GetChild(0));
	}

	public void CenterOn(Transform target)
	{
		mCenteredObject = target != null ? target.gameObject : null;
	}
}
