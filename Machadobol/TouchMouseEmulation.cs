/*
 * Turns touches into mouse messages. For each touch that begins or ends this frame, a ray is cast
 * from this camera through the touch point against the chosen layers. The nearest object hit
 * receives OnMouseDown or OnMouseUp.
 */
using UnityEngine;

public class TouchMouseEmulation : MonoBehaviour {
	public LayerMask layers;
	private Camera camera_cached;


	void Awake () {
		camera_cached = GetComponent<Camera>();
	}

	void Start () {
	
	}
	
	void Update () {
		for(int i = 0; i < Input.touchCount; i++) {
			Touch touch = Input.GetTouch(i);


			// Moved and stationary touches are ignored, so no drag or hold message is sent;
			// several touches in one frame each get their own ray.
			if(touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Ended) {
				Ray ray = camera_cached.ScreenPointToRay(touch.position);

				RaycastHit hit;
				if(Physics.Raycast(ray, out hit, Mathf.Infinity, layers)) {
					string message = null;
					switch(touch.phase) {
						case TouchPhase.Began:
							message = "OnMouseDown";
							break;
						case TouchPhase.Ended:
							message = "OnMouseUp";
							break;
					}

					// DontRequireReceiver lets the hit object lack the handler without an error.
					hit.transform.SendMessage(message, SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}
}
