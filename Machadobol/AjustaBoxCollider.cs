using UnityEngine;

/// <summary>
/// Keeps the box collider the same size as the sprite holder's scale every frame.
/// </summary>
public class AjustaBoxCollider : MonoBehaviour {
	
	Transform spriteHolder;
	BoxCollider boxColliderSprite;
	// Use this for initialization
	void Start () {
		
		spriteHolder = this.transform.FindChild("spriteHolder"); 
		boxColliderSprite = this.transform.GetComponent<BoxCollider>();
		
	}
	
	// Update is called once per frame
	void Update () {
		
		boxColliderSprite.size = spriteHolder.transform.localScale;
		
	}
}
