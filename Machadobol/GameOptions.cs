/*
 * Keeps key bindings and audio flags in static fields. The first GameOptions object survives scene
 * loads, and each later copy found by tag destroys itself, so the default bindings are set only
 * once. Both players start with A, D and Space, with P1 on Blue and P2 on Red.
 */
using UnityEngine;

public class GameOptions : MonoBehaviour 
{
	public class PlayerControls
	{
		public KeyCode Left;
		public KeyCode Right;
		public KeyCode Shoot;
		public KeyCode Attack;
		public Team team;
		
		/// <summary>
		/// By default, shoot and attack share the Space key.
		/// </summary>
		public PlayerControls(Team controlsOf) : this(controlsOf, KeyCode.A,KeyCode.D,KeyCode.Space,KeyCode.Space) { }

		public PlayerControls(Team controlsOf, KeyCode left, KeyCode right, KeyCode shoot, KeyCode attack)
		{
			this.team = controlsOf;
			this.Left = left;
			this.Right = right;
			this.Shoot = shoot;
			this.Attack = attack;
		}
	}

	public static PlayerControls P1Controls;
	public static PlayerControls P2Controls;

	//Audio
	public static bool Audio;
	public static bool Music;

	void Awake()
	{
		GameObject[] go = GameObject.FindGameObjectsWithTag("GameOptions");
		// Keeps the first GameOptions across scene loads and destroys the duplicate, this one.
		if(go.Length > 1)
		{
			Destroy(gameObject);
			return;
		}

		DontDestroyOnLoad(this);
		P1Controls = new PlayerControls(Team.Blue);
		P2Controls = new PlayerControls(Team.Red);
	}

	public static PlayerControls GetControls(Team team)
	{
		// Any team other than P1's, including None, gets P2's controls.
		if(P1Controls.team == team)
			return P1Controls;
		return P2Controls;
	}
}
