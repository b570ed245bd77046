/*
 * Holds the scene's field areas behind a static instance set in Awake and answers position queries
 * over them: a random point in a named area, in the area farthest from a point, or in a random
 * area. Each point uses the area's minimum height, with x and z drawn between the area's bounds.
 */
using UnityEngine;
using System.Collections.Generic;

public class FieldAreas : MonoBehaviour 
{
	public FieldArea[] fieldAreas;

	private static FieldAreas _instance;
	public static FieldAreas instance
	{
		get{ return _instance; }
	}

	void Awake()
	{
		_instance = this;
	}

	public static Vector3 GetRandomPositionOverField(string areaName)
	{
		FieldArea area = _instance.GetAreaByName(areaName);

		return new Vector3(Random.Range(area.MinPosition.x, area.MaxPosition.x),
		                   area.MinPosition.y,
		                   Random.Range(area.MinPosition.z, area.MaxPosition.z));
	}

	public static Vector3 GetRandomPositionOverFartherField(Vector3 relativeTo)
	{
		// Picks the area whose center is farthest from relativeTo.
		float distance = Mathf.NegativeInfinity;
		string idName = string.Empty;

		foreach(FieldArea f in instance.fieldAreas)
		{
			float d = Vector3.Distance(f.Center, relativeTo);
			// The comparison is strict, so on a tie the first farthest area in the array wins.
			if(d > distance)
			{
				distance = d;
				idName = f.Name;
			}
		}
		return GetRandomPositionOverField(idName);
	}

	public static Vector3 GetRandomPositionOverRandomField()
	{ 
		string name = _instance.fieldAreas[Random.Range(0, _instance.fieldAreas.Length)].Name;
		return GetRandomPositionOverField(name);
	}
	
	public static FieldArea[] GetAreasWhichContains(string name)
	{
		List<FieldArea> returnList = new List<FieldArea>();
		foreach(FieldArea fa in instance.fieldAreas)
		{
			// This is a case-sensitive substring test, so a name such as Red matches every area
			// whose name includes it.
			if(fa.Name.Contains(name))
			{
				returnList.Add(fa);
			}
		}
		
		return returnList.ToArray();
	}
	
	private FieldArea GetAreaByName(string name)
	{
		foreach(FieldArea f in fieldAreas)
		{
			if(f.Name == name)
				return f;
		}
		// Lookup is by exact name, and the first match wins.
		return null;
	}
}
