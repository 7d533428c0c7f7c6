/*
 * Animates a ball of water that flies from originTransform to destTransform's position after a jar
 * is collected. FlyWater parents the ball to the player, picks a water amount from the jar size
 * and starts WaterFlyRoutine. That routine spins the ball on a circle around a swaying centre
 * while blending it toward the destination, and shrinks its trail as it goes. At the end the ball
 * is hidden, particles stop and the original parent is restored. Start must have run first, since
 * it caches the trail, particles, parent and destination.
 */
using UnityEngine;
using System.Collections;

public class WaterBall : MonoBehaviour 
{
	public Vector3 origin;
	public Vector3 destination;

	public Transform originTransform = null;
	public Transform destTransform = null;

	private TrailRenderer trail;
	public ParticleSystem particles;
	private Transform parent;
	[SerializeField] SpriteRenderer blackWindow = null;

	public void FlyWater(Jar jar)
	{
		transform.parent = Player.Instance.transform;
		origin = transform.parent.position - originTransform.position;
		float waterAmount = 1.5f;
		

		// Small is 1.5, Medium is 3 and Large is 5; any other size keeps 1.5. The amount sets
		// trail time and width.
		if(jar.size == eJarSize.Small)
		{
			waterAmount = 1.5f;
		}
		else if(jar.size == eJarSize.Medium)
		{
			waterAmount = 3.0f;
		}
		else if(jar.size == eJarSize.Large)
		{
			waterAmount = 5.0f;
		}

		origin.z = -3;

		transform.position = originTransform.position;

		StartCoroutine(WaterFlyRoutine(waterAmount));
	}

	void Start()
	{
		// Read once as a local position and later used as the target of this object's
		// localPosition.
		destination = destTransform.localPosition;
		trail = GetComponent<TrailRenderer>();
		particles = GetComponentInChildren<ParticleSystem>();
		renderer.enabled = false;
		particles.Stop();
		parent = transform.parent;
	}


	IEnumerator WaterFlyRoutine(float waterAmount )
	{
		float radius = 2;
		float frequency = 1.5f;
		Vector3 fulcrum = origin;

		float startTime = Time.time;
		float duration = Random.Range(2f, 5f);
		float trailTime = waterAmount;
		trail.startWidth = waterAmount/2; 
		trail.time = trailTime;
		renderer.enabled = true;
		particles.Play();
		transform.position = originTransform.position;
		while((Time.time - startTime) < duration)
		{ 
			origin = transform.parent.position - originTransform.transform.position;
			// The circle's centre sways ±2 units in x with a period of about 3.3 s. The ball
			// circles it clockwise with radius 2 at 1.5 turns per second.
			fulcrum.x = 2 * Mathf.Cos(6.0f/10f * Mathf.PI * Time.time);
			fulcrum.y = 3.0f;
			Vector3 pos = Vector3.zero;
			float ease = Easing.QuadEaseInOut((Time.time - startTime), 0, 1, duration);
			trail.time = trailTime * (1-ease);
			// Width goes from waterAmount/2 at the start to 20% of that at the end; for example, 5
			// gives 2.5 down to 0.5.
			trail.startWidth = (waterAmount / 2) * (1-ease*ease)*0.8f + (waterAmount / 2) * 0.2f;

			pos.x = radius * Mathf.Cos(-2.0f*Mathf.PI * frequency * Time.time) + fulcrum.x;
			pos.y = radius * Mathf.Sin(-2.0f*Mathf.PI * frequency * Time.time) + fulcrum.y;
			// At ease 0 the target is on the circle and at ease 1 it is the destination; 0.5 is
			// halfway between.
			pos.x = ease * destination.x + (1-ease) * pos.x;
			pos.y = ease * destination.y + (1-ease) * pos.y;
			pos.z = -3;
			// The lerp factor grows from deltaTime to 11·deltaTime, so the ball follows loosely at
			// first and closely near the end.
			transform.localPosition = Vector3.Lerp (transform.localPosition, pos, Time.deltaTime * (1+ease*10f));
		
			// For the first 10% of the flight the ball stays pinned to originTransform.
			if((Time.time - startTime) < 0.1f * duration)
			{
				transform.position = originTransform.position;
			}

			yield return new WaitForEndOfFrame();
		}

		renderer.enabled = false;
		transform.localPosition = Vector3.zero;
		particles.Stop();

		transform.parent = parent;
		transform.position = originTransform.position;
	}

	public void StopParticles()
	{
		if(particles)
			particles.Stop();
	}



	IEnumerator FadeToBlack()
	{
		yield return new WaitForEndOfFrame();
	}
}
