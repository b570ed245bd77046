using UnityEngine;

/// <summary>
/// Places particle prefabs from Resources/Particles and removes them once they have played.
/// </summary>
public static class ParticlesManager
{
	public static void InstantiateParticleSystem(string name, Vector3 position, Vector3 up)
	{
		GameObject prefab = Resources.Load("Particles/" + name) as GameObject;
		if(prefab == null)
		{
			Debug.LogWarning("Particle system " + name + " not found");
			return;
		}

		// The system emits along its forward axis, so that axis is turned to up.
		GameObject go = (GameObject)Object.Instantiate(prefab, position, Quaternion.LookRotation(up));
		ParticleSystem particles = go.GetComponent<ParticleSystem>();
		Object.Destroy(go, particles != null ? particles.duration : 0f);
	}
}
