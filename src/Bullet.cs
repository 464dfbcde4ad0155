/*
 * A player projectile that flies along its local up and counts down its lifetime. Each frame it
 * hurts the first active mob whose hitbox contains its position, then disables itself. While
 * Dragoon.DoubleAtkOn is set, travel and countdown both run twice as fast, so the range stays the
 * same. The two Setup overloads place and activate a pooled instance: one scales the inspector
 * damage, the other takes a damage value directly.
 */
using SimpleMath;
using DarkTonic.MasterAudio;
using UnityEngine;

public class Bullet : MBehaviour
{
	public float speed;
	public float lifeTime;
	public Damage damage;
	
	protected Damage actualDamage;
	protected float life;
	
	protected virtual void OnEnable()
	{
		life = lifeTime;
	}
	
	protected virtual void Update()
	{
		transform.position += transform.up * (speed * Time.deltaTime) * (Dragoon.DoubleAtkOn ? 2f:1f);
		life -= Time.deltaTime * (Dragoon.DoubleAtkOn ? 2f:1f);
		if(life <= 0f)
		{
			gameObject.SetActive(false);
			return;
		}
		
		attack();
	}
	
	protected void attack()
	{
		foreach(Mob m in BattleController.instance.ActiveMob)
		{
			if(m.hitbox.isSphere)
			{
				// Treats the bullet as a point and compares the squared 2D distance with the
				// squared radius taken from Size.x; z is ignored.
				float sqrRadius=m.Size.x*m.Size.x;
				Vector2 dist=new Vector2(transform.position.x - m.Center.x, transform.position.y - m.Center.y);
				if(dist.sqrMagnitude < sqrRadius)
				{
					gameObject.SetActive(false);
					// The critical multiplier is applied at hit time, not in Setup.
					m.Hurt(actualDamage*Dragoon.CriticalMultiplier);
					return;
				}
			}
			else
			{
				float yDist=transform.position.y - m.Center.y;
				if(yDist<0) yDist=-yDist;
				// Compares twice each axis distance with the full size, which equals a half-extent
				// test; a point exactly on the edge counts as a miss.
				if(yDist*2f >= m.Size.y) continue;
				
				float xDist=transform.position.x - m.Center.x;
				if(xDist<0) xDist=-xDist;
				if(xDist*2f >= m.Size.x) continue;

				gameObject.SetActive(false);
				m.Hurt(actualDamage*Dragoon.CriticalMultiplier);
				return;
			}
		}
	}
	
	/// <summary>
	/// actualDamage is the inspector damage times damageScale, fixed when the bullet is fired.
	/// </summary>
	public virtual void Setup(Transform source, float up, float right, float angle, float damageScale)
	{
		if(gameObject.activeSelf) return;
		transform.position = source.position + source.up * up + source.right * right;
		transform.eulerAngles = new Vector3(0f, 0f, angle);
		actualDamage = damage * damageScale;
		gameObject.SetActive(true);
	}
	
	public virtual void Setup(Transform source, float up, float right, float angle, Damage _damage)
	{
		if(gameObject.activeSelf) return;
		transform.position = source.position + source.up * up + source.right * right;
		transform.eulerAngles = new Vector3(0f, 0f, angle);
		actualDamage = _damage;
		gameObject.SetActive(true);
	}
}
