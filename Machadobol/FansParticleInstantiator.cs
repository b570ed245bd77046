/*
 * Spawns one hat particle system, pointing up, at the center of each field area whose name
 * contains the team's name.
 */
using UnityEngine;

public class FansParticleInstantiator : MonoBehaviour 
{
	public static void EmitParticles(Team team)
	{
		FieldArea[] areas = FieldAreas.GetAreasWhichContains(team.ToString());
		
		foreach(FieldArea f in areas)
		{
			// The integer Random.Range excludes its maximum, so the suffix is 1, 2 or 3.
			ParticlesManager.InstantiateParticleSystem("Hats"+team.ToString() + Random.Range(1,4),
			                           f.Center, Vector3.up);
		}
	}
}
