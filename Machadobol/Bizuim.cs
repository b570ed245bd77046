/*
 * Runs the life of one spawned object. It plays an appear animation, loops a popping animation for
 * a random time between minTimeAlive and maxTimeAlive, then plays the appear animation backwards
 * and destroys itself. Other code may call DoDestroy early; the alive flag lets only the first
 * call start the teardown.
 */
using UnityEngine;
using System.Collections;

public class Bizuim : MonoBehaviour 
{
	public float minTimeAlive;
	public float maxTimeAlive;

	bool alive;

	void Start()
	{
		new Task(this.bizuimLife());
	}

	IEnumerator bizuimLife()
	{
		alive = true;
		
		this.animation.Play("BizuimAppearing");
		
		yield return new WaitForSeconds(this.animation.clip.length);

		float lifetime = Random.Range(this.minTimeAlive, this.maxTimeAlive);

		this.animation.Play("BizuimPopping");
		this.animation.clip.wrapMode = WrapMode.Loop;
		
		yield return new WaitForSeconds(lifetime);

		this.DoDestroy();
	}

	public void DoDestroy()
	{
		if(this.alive)
		{
			this.alive = false;
			new Task(this.destroyCoroutine());	
		}
	}

	IEnumerator destroyCoroutine()
	{
		// The collider is turned off first, so nothing can touch the object during the vanish.
		this.GetComponent<SphereCollider>().enabled = false;

		// Playing at speed -1 from the clip's end runs the appear animation in reverse.
		this.animation["BizuimAppearing"].speed = -1;
		this.animation["BizuimAppearing"].time = this.animation["BizuimAppearing"].length;
		this.animation.Play("BizuimAppearing");

		if(this.audio != null && !this.audio.isPlaying)
		{
			AudioCenter.PlayAttached("bizuwin_some", false, this.gameObject);
		}

		yield return new WaitForSeconds(this.animation["BizuimAppearing"].length);

		Destroy(this.gameObject);
	}
}
