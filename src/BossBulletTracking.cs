/*
 * Flies forward at speed for stopTime seconds, then aims once at the protagonist. It holds still
 * for waitTime while still hurting on contact, then charges at chaseSpeed along the locked
 * direction until its life runs out.
 */
using SimpleMath;
using DarkTonic.MasterAudio;
using UnityEngine;

public class BossBulletTracking : BossBullet
{
	public float stopTime=0.7f;
	public float waitTime=0.4f;
	public float chaseSpeed=15f;
	
	private bool locked;
	
	protected override void OnEnable()
	{
		base.OnEnable();
		locked=false;
	}
	
	protected override void Update()
	{
		life-=Time.deltaTime;
		
		// lifeTime - life is the elapsed time; with the defaults, at 0.9 s elapsed the bullet is
		// locked and 0.2 s into its 0.4 s pause.
		if(lifeTime - life >= stopTime)
		{
			if(!locked)
			{
				locked=true;
				Vector3 direction = transform.position - BattleController.instance.protagonist.Center;
				float angle = Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y));
				// Vector2.Angle is unsigned, so the sign is taken from x to make a z rotation
				// whose local down points at the protagonist.
				if(direction.x > 0) angle = -angle;
				transform.eulerAngles = new Vector3(0f, 0f, angle);
			}
			
			if(lifeTime - life - stopTime < waitTime)
			{
				attack();
				// During the pause the bullet neither moves nor runs the expiry check.
				return;
			}
		}
		
		transform.position -= transform.up * ((locked?chaseSpeed:speed) * Time.deltaTime);
		if(life <= 0f)
		{
			gameObject.SetActive(false);
			return;
		}
		
		attack();
	}
}
