/*
 * Warning marker for an asteroid drop. Setup places it at height 14.15, plays a warning sound and
 * starts a coroutine. After the delay, the coroutine stops tracking and launches the linked
 * Asteroid two units above the marker, then hides the marker 0.6 seconds later. While tracking,
 * Update slides the marker toward the protagonist's x at no more than trackingSpeed units per
 * second.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using UnityEngine;

public class AsteroidControl : MBehaviour
{
	public Asteroid asteroid;

	public bool tracking;

	public float trackingSpeed;

	private void Start()
	{
		// Detaching the asteroid lets it keep falling after this marker is deactivated.
		this.asteroid.transform.parent = null;
	}

	public void Setup(float x, float speed, float delay, bool _tracking, float _trackSpeed = 5f)
	{
		if (base.gameObject.activeSelf)
		{
			return;
		}
		base.transform.position = new Vector3(x, 14.15f, 0f);
		this.tracking = _tracking;
		this.trackingSpeed = _trackSpeed;
		base.gameObject.SetActive(true);
		MasterAudio.PlaySound3DAtVector3AndForget("Warn", base.transform.position);
		base.StartCoroutine(this.SummonAsteroid(speed, delay));
	}

	private IEnumerator SummonAsteroid(float speed, float delay)
	{
		yield return new WaitForSeconds(delay);
		this.tracking = false;
		this.asteroid.Setup(base.transform.position + Vector3.up * 2f, speed);
		yield return new WaitForSeconds(0.6f);
		base.gameObject.SetActive(false);
	}

	private void Update()
	{
		if (!this.tracking)
		{
			return;
		}
		float step = BattleController.instance.protagonist.transform.position.x - base.transform.position.x;
		if (step > 0f)
		{
			if (step > this.trackingSpeed * Time.deltaTime)
			{
				step = this.trackingSpeed * Time.deltaTime;
			}
			base.transform.position = new Vector3(base.transform.position.x + step, 14.15f, 0f);
		}
		else if (step < 0f)
		{
			if (step < -this.trackingSpeed * Time.deltaTime)
			{
				step = -this.trackingSpeed * Time.deltaTime;
			}
			base.transform.position = new Vector3(base.transform.position.x + step, 14.15f, 0f);
		}
	}
}
