/*
 * A boss body part that counts as an active mob while enabled. It takes damage through Hurt, and
 * at zero hitpoints or on a battle Dismiss it explodes, drops five coins and disables itself.
 * ExecuteAttack starts a coroutine that depends on type. The left part raises its arm for one
 * second, then fires a fan of seven pooled bullets from its wpn[0] offset. The right part fires
 * one asteroid bullet aimed at the protagonist. Update is overridden empty, so the part does not
 * move on its own.
 */
using System.Collections;
using UnityEngine;
using SimpleMath;

public class BossPart : Mob
{
	public enum BossPartEnum{golemLeft, golemRight}
	public BossPartEnum type;
	public Vector3[] wpn = new Vector3[1];
	
	private bool invulnerable;
	
	private void OnEnable()
	{
		// An instance enabled below y=0 disables itself at once and never registers as a mob.
		if(transform.position.y < 0)
		{
			gameObject.SetActive(false);
			return;
		}
		
		ClearStatus();
		
		BattleController.instance.ActiveMob.Add(this);
		BattleController.instance.Dismiss += dismiss;
	}
	
	private void OnDisable()
	{
		BattleController.instance.ActiveMob.Remove(this);
		BattleController.instance.Dismiss -= dismiss;
	}
	
	protected override void dismiss()
	{
		ObjectPool.instance.GetObj<GFX>("explode").Setup(Center);
		for(int i=0; i<5; i++)
		{
			// For each of the five rolls: below 0.01 gives coin4 (1%), 0.01 to 0.015 gives coin3
			// (0.5%), 0.015 to 0.02 gives coin2 (0.5%), and anything else gives coin1 (98%).
			float roll = UnityEngine.Random.value;
			if(roll < 0.01f)
			{
				ObjectPool.instance.GetObj<Drop>("coin4").Setup(Center, UnityEngine.Random.Range(10f, 40f));
			}
			else
			if(roll < 0.015f)
			{
				ObjectPool.instance.GetObj<Drop>("coin3").Setup(Center, UnityEngine.Random.Range(10f, 40f));
			}
			else
			if(roll < 0.02f)
			{
				ObjectPool.instance.GetObj<Drop>("coin2").Setup(Center, UnityEngine.Random.Range(10f, 40f));
			}
			else
			{
				ObjectPool.instance.GetObj<Drop>("coin1").Setup(Center, UnityEngine.Random.Range(10f, 40f));
			}
		}
		gameObject.SetActive(false);
	}
	
	protected override void Update()
	{
		
	}
	
	public void ExecuteAttack()
	{
		StartCoroutine(attackSequence());
	}
	
	IEnumerator attackSequence()
	{
		switch(type)
		{
			case BossPartEnum.golemLeft:
				mecanim.SetBool("raise", true);
				yield return new WaitForSeconds(1f);
				mecanim.SetBool("raise", false);
				ObjectPool.instance.GetObj<GFX>("explode2").Setup(transform.position + wpn[0]);
				ObjectPool.instance.GetObj<GFX>("rockBreak").Setup(transform.position + wpn[0]);
				for(int i=0; i < 7; i++)
				{
					// Angles run from -30 to 240 in steps of 45. The first three (i 0 to 2) use
					// "mob" bullets and the last four use "mobtrack". wpn[0].y and wpn[0].x are
					// passed as offsets along the part's own up and right.
					ObjectPool.instance.GetObj<BossBullet>(i<=2?"mob":"mobtrack").Setup(transform, wpn[0].y, wpn[0].x, -30f + i * 45, default(Damage));
					yield return new WaitForSeconds(0.03f);
				}
			break;
			
			case BossPartEnum.golemRight:
				mecanim.SetBool("raise", true);
				yield return new WaitForSeconds(1f);
				mecanim.SetBool("raise", false);
				ObjectPool.instance.GetObj<GFX>("explode2").Setup(transform.position + wpn[0]);
				ObjectPool.instance.GetObj<GFX>("rockBreak").Setup(transform.position + wpn[0]);
				// Measures the vector from the protagonist to the muzzle and signs the angle by x,
				// so the bullet's local down faces the protagonist.
				Vector3 direction = transform.position + wpn[0] - BattleController.instance.protagonist.Center;
				float angle = Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y));
				if(direction.x > 0) angle = -angle;
				ObjectPool.instance.GetObj<BossBullet>("asteroidBullet").Setup(transform, wpn[0].y, wpn[0].x, angle, default(Damage));
			break;
		}
	}
	
	public override void Hurt(Damage damage)
	{
		if(invulnerable) return;
		
		// Poison goes through TakePoison before the element multipliers change the hitpoint loss.
		float trauma = damage.amount;
		
		if(damage.effect == DamageEffect.poison) TakePoison(damage);
		
		if(damage.type != DamageType.basic)
		{
			if(element == DamageType.basic)
			{
				trauma*=1.5f;
			}
			else
			{
				// The two elements are compared by their enum values: a difference of -1 or 2
				// raises damage by 30%, 1 or -2 lowers it by 30%, and 0 leaves it. For example,
				// element 1 hit by type 2 gives -1, so 10 becomes 13.
				int elementDifference = (int)element - (int)damage.type;
				if(elementDifference == -1 || elementDifference == 2)
				{
					trauma*=1.3f;
				}
				else
				if(elementDifference == 1 || elementDifference == -2)
				{
					trauma*=0.7f;
				}
			}
		}
		
		hitpoint -= trauma;
		if(hitpoint <= 0f)
		{
			dismiss();
		}
	}
	
	protected override void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		// Draws the hitbox in red and each weapon offset in blue, scaled the same way as the
		// runtime hitbox.
		if(hitbox.isSphere)
		{
			Gizmos.DrawWireSphere(transform.position + hitbox.Center * transform.localScale.x, hitbox.Size.x * transform.localScale.x);
		}
		else
		{
			Gizmos.DrawWireCube(transform.position + hitbox.Center * transform.localScale.x, hitbox.Size * transform.localScale.x);
		}

		Gizmos.color = Color.blue;
		for(int i=0; i<wpn.Length; i++)
			Gizmos.DrawWireSphere(transform.position + wpn[i], .2f * transform.localScale.x);
	}
}
