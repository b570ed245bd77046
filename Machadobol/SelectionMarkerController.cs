using UnityEngine;

/// <summary>
/// The coloured marker under the ball's carrier; it shows once a colour is set and hides on
/// DisableMarker.
/// </summary>
public class SelectionMarkerController : MonoBehaviour
{
	private static SelectionMarkerController _instance;
	private ASprite sprite;
	private bool shown;

	public static SelectionMarkerController Instance
	{
		get { return _instance; }
	}

	/// <summary>
	/// Setting a colour shows the marker in it.
	/// </summary>
	public Color Color
	{
		get { return sprite.Color; }
		set
		{
			shown = true;
			sprite.Visible = true;
			sprite.Color = value;
		}
	}

	void Awake()
	{
		_instance = this;
		sprite = GetComponent<ASprite>();
	}

	public void DisableMarker()
	{
		shown = false;
		sprite.Visible = false;
	}

	void Update()
	{
		// Hidden until a colour is set; while shown it follows the carrier, if any.
		if(!shown)
		{
			sprite.Visible = false;
			return;
		}
		if(Ball.CurrentInstance != null && Ball.CurrentCarryingBall != null)
		{
			Vector3 p = Ball.CurrentCarryingBall.transform.position;
			transform.position = new Vector3(p.x, transform.position.y, p.z);
		}
	}
}
