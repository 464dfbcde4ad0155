/*
 * A mob that counts hits instead of losing health. When its dropSpeed timer runs out, an absorbing
 * rune with at least 5 hits fires one tracking bullet per five hits, and a plain rune fires a
 * seven-bullet spread at the protagonist. Reaching 100 hits makes an absorbing rune fire early and
 * destroys a plain one. Each path ends in dismiss, which shows an explosion and disables the rune.
 */
using System.Collections;
using UnityEngine;

public class DragonRune : Mob
{
	public bool isAbsorb;
	private bool shooting;
	
	void OnEnable()
	{
		BattleController.instance.ActiveMob.Add(this);
		BattleController.instance.Dismiss += dismiss;
	}
	
	void OnDisable()
	{
		BattleController.instance.ActiveMob.Remove(this);
		BattleController.instance.Dismiss -= dismiss;
	}
	
	public override void Hurt(Damage damage)
	{
		if(!gameObject.activeSelf || shooting) return;
		
		// Each hit adds one no matter what the damage is.
		hitpoint++;
		if(hitpoint >= 100f)
		{
			if(isAbsorb)
			{
				StartCoroutine(chaseShot());
			}
			else
			{
				dismiss();
			}
		}
	}
	
	protected override void dismiss()
	{
		if(!gameObject.activeSelf) return;
		ObjectPool.instance.GetObj<GFX>("explode2").Setup(transform.position);
		gameObject.SetActive(false);
	}
	
	protected override void Update()
	{
		// dropSpeed serves as a countdown in seconds, set from Setup's speed argument.
		dropSpeed -= Time.deltaTime;
		if(shooting) return;
		if(dropSpeed <= 0f)
		{
			if(isAbsorb)
			{
				if(hitpoint >= 5f)
				{
					StartCoroutine(chaseShot());
				}
				else
				{
					dismiss();
				}
			}
			else
			{
				StartCoroutine(spreadShot());
			}
		}
		
	}
	
	IEnumerator spreadShot()
	{
		shooting = true;
		Vector3 direction = transform.position - BattleController.instance.protagonist.Center;
		// The spread is centered on the direction toward the protagonist and covers 90 degrees in
		// 15-degree steps; the sweep order depends on which side of x=0 the rune sits.
		float angle = Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y));
		if(direction.x > 0) angle = -angle;
		
		for(int i=0; i < 7; i++)
		{
			if(transform.position.x > 0) ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, 0f, 0f, angle - 45f + i * 15f, default(Damage));
			else ObjectPool.instance.GetObj<BossBullet>("mob").Setup(transform, 0f, 0f, angle + 45f - i * 15f, default(Damage));
			yield return new WaitForSeconds(0.04f);
		}
		
		dismiss();
	}
	
	IEnumerator chaseShot()
	{
		shooting = true;
		// One tracking bullet per five hits; for example, 23 hits give 4 bullets at -180, -150,
		// -120 and -90.
		int count = (int)(hitpoint*0.2f);
		
		for(int i=0; i < count; i++)
		{
			ObjectPool.instance.GetObj<BossBullet>("mobtrack").Setup(transform, 0f, 0f, -180f + i * 30, default(Damage));
			yield return new WaitForSeconds(0.04f);
		}
		
		dismiss();
	}
	
	public override void Setup(string skin, Vector3 position, float speed, float hp)
	{
		if(gameObject.activeSelf) return;
		
		// Resets the hit count and the shooting flag so a pooled rune starts fresh.
		hitpoint = 0f;
		dropSpeed = speed;
		shooting = false;
		transform.position = position;
		gameObject.SetActive(true);
	}
}
