/*
 * Forwards a button press by calling the named method on the target with one string argument;
 * RequireReceiver makes Unity log an error if no component handles it.
 */
using UnityEngine;

public class GameMessage : MonoBehaviour {

	public string functionName;
	public GameObject target;
	public string argument;

	public void SelectTeam(){
		target.SendMessage(functionName, argument, SendMessageOptions.RequireReceiver);
	}
}
