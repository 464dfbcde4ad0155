/*
 * Moves an enemy projectile toward its local down each frame until its lifetime runs out, and
 * checks it every frame against each active shield and then against the protagonist. Setup places
 * and activates a pooled instance. OnEnable resets the remaining life and subscribes to the battle
 * controller's Dismiss event, and OnDisable unsubscribes, so one dismissal turns off every live
 * bullet. The hitbox is either a sphere that uses only the x of its size, or an axis-aligned box,
 * and both are scaled by the x of the local scale.
 */
using SimpleMath;
using DarkTonic.MasterAudio;
using UnityEngine;

public class BossBullet : MBehaviour
{
	public bool sphereHitbox;
	public Vector3 hitboxCenter;

	public Vector3 hitboxSize;
	public float speed;
	public float lifeTime;
	
	/// <summary>
	/// The offset is scaled by localScale.x only, so y or z scale is ignored; for example, offset
	/// (0,1,0) at scale 2 puts the center 2 units above the position.
	/// </summary>
	public Vector3 Center{get{return transform.position + hitboxCenter * transform.localScale.x;}}
	public Vector3 Size{get{return hitboxSize * transform.localScale.x;}}
	
	protected Damage damage;
	
	protected float life;
	
	protected virtual void OnEnable()
	{
		life = lifeTime;
		BattleController.instance.Dismiss += dismiss;
	}
	
	protected virtual void OnDisable()
	{
		BattleController.instance.Dismiss -= dismiss;
	}
	
	protected void dismiss()
	{
		// Returns early when already inactive, so a Dismiss does not disable the object a second
		// time.
		if(!gameObject.activeSelf) return;
		gameObject.SetActive(false);
	}
	
	protected virtual void Update()
	{
		// Subtracting transform.up moves the bullet along its local down, so an angle of 0 travels
		// toward negative y.
		transform.position -= transform.up * (speed * Time.deltaTime);
		life -= Time.deltaTime;
		if(life <= 0f)
		{
			gameObject.SetActive(false);
			return;
		}
		
		// Hits are tested only after the lifetime check, so an expired bullet cannot deal damage
		// on its last frame.
		attack();
	}
	
	protected void attack()
	{
		// A shield hit disables both the shield and this bullet, then returns before the
		// protagonist test, so damage is blocked for that frame.
		for(int i=0; i<BattleController.instance.ActiveShield.Count; i++)
		{
			if(sphereHitbox)
			{
				if(CollisonCheck.CircleAndPoint(Center, Size.x, BattleController.instance.ActiveShield[i].transform.position))
				{
					BattleController.instance.ActiveShield[i].gameObject.SetActive(false);
					gameObject.SetActive(false);
					return;
				}
			}
			else
			{
				// Box bullets treat each shield as a circle of radius 0.1 tested against the box.
				if(CollisonCheck.CircleAndRect(BattleController.instance.ActiveShield[i].transform.position, 0.1f, Center, Size))
				{
					BattleController.instance.ActiveShield[i].gameObject.SetActive(false);
					gameObject.SetActive(false);
					return;
				}
			}
		}
		
		if(sphereHitbox)
		{
			if(CollisonCheck.CircleAndRect( Center, Size.x,
										BattleController.instance.protagonist.Center,
										BattleController.instance.protagonist.Size))
			{
				// The bullet stays active after hurting the protagonist and keeps testing every
				// frame until its life ends or a shield takes it.
				BattleController.instance.protagonist.Hurt(damage);
			}
		}
		else
		{
			if(CollisonCheck.RectAndRect(Center, Size,
										BattleController.instance.protagonist.Center,
										BattleController.instance.protagonist.Size))
			{
				BattleController.instance.protagonist.Hurt(damage);
			}
		}
	}
	
	public virtual void Setup(Transform source, float up, float right, float angle, Damage _damage)
	{
		// An instance already in flight is left untouched, so a live bullet is never re-aimed.
		if(gameObject.activeSelf) return;
		transform.position = source.position + source.up * up + source.right * right;
		transform.eulerAngles = new Vector3(0f, 0f, angle);
		damage = _damage;
		gameObject.SetActive(true);
	}
	
	
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		if(sphereHitbox)
		{
			Gizmos.DrawWireSphere(transform.position + hitboxCenter * transform.localScale.x, hitboxSize.x * transform.localScale.x);
		}
		else
		{
			Gizmos.DrawWireCube(transform.position + hitboxCenter * transform.localScale.x, hitboxSize * transform.localScale.x);
		}
	}
}
