/*
 * Pooled pickups dropped in battle. Setup launches an inactive drop upward with a random spread,
 * and Update applies gravity, clamps x, pulls it toward the dragon while the magnet runs and
 * despawns it below y -19. CheckPlayer collects it on contact with the dragon's collector: coins
 * add money with a bell sound, and power-ups go to Dragoon.PowerUp.
 */
using DarkTonic.MasterAudio;
using SimpleMath;
using UnityEngine;

public class Drop : MBehaviour
{
	public DropEnum type;
	public float radius;
	public float gravity;
	protected Vector3 path;
	/// <summary>
	/// Shared scale applied to every drop's gravity.
	/// </summary>
	public static float gravityMultiplier = 1f;

	/// <summary>
	/// Ignored for an object that is already active, so a drop in flight isn't relaunched. The
	/// upward part is made positive and at least 0.2, and the sideways part is halved: a roll of
	/// (0.6, -0.1) gives (0.3, 0.2) times force.
	/// </summary>
	public void Setup(Vector3 position, float force)
	{
		if (base.gameObject.activeSelf)
		{
			return;
		}
		base.transform.position = position;
		Vector2 launchDir = Random.insideUnitCircle;
		float lift = launchDir.y;
		if (lift < 0f)
		{
			lift = -lift;
		}
		if (lift < 0.2f)
		{
			lift = 0.2f;
		}
		this.path = new Vector3(launchDir.x * 0.5f, lift, 0f) * force;
		base.gameObject.SetActive(true);
	}
	
	private void Update()
	{
		this.path -= Vector3.up * (this.gravity * gravityMultiplier * Time.deltaTime);
		base.transform.position += this.path * Time.deltaTime;
		if (base.transform.position.x > 8.5f)
		{
			base.transform.position = new Vector3(8.5f, base.transform.position.y, base.transform.position.z);
		}
		else if (base.transform.position.x < -8.5f)
		{
			base.transform.position = new Vector3(-8.5f, base.transform.position.y, base.transform.position.z);
		}
		if (base.transform.position.y < -19f)
		{
			base.gameObject.SetActive(false);
			return;
		}
		// Pulls at 48 units per second once within 7 units (49 squared) of the dragon's center,
		// with z ignored.
		if (Dragoon.MagnetOn)
		{
			Vector3 direction = BattleController.instance.protagonist.Center - base.transform.position;
			direction.z = 0f;
			if (direction.sqrMagnitude <= 49f)
			{
				base.transform.position += direction.normalized * (48f * Time.deltaTime);
			}
		}
		this.CheckPlayer();
	}
	
	protected virtual void CheckPlayer()
	{
		if (CollisonCheck.CircleAndRect(base.transform.position, base.transform.localScale.x * this.radius, BattleController.instance.protagonist.collector.realCenter(BattleController.instance.protagonist.transform), BattleController.instance.protagonist.collector.realSize(BattleController.instance.protagonist.transform)))
		{
			ObjectPool.instance.GetObj<GFX>("collect").Setup(base.transform.position);
			// Depends on enum order: everything from powerUp1 up is a power-up and everything
			// below is a coin or none; none is collected with nothing earned.
			if (this.type >= Drop.DropEnum.powerUp1)
			{
				BattleController.instance.protagonist.PowerUp(this.type);
			}
			else
			{
				switch (this.type)
				{
				case Drop.DropEnum.coin1:
					BattleController.EarnCoin(1);
					MasterAudio.PlaySound3DAtVector3AndForget("Bell", base.transform.position, 1f, 0.94f, 0f, null);
					break;
				case Drop.DropEnum.coin2:
					BattleController.EarnCoin(10);
					MasterAudio.PlaySound3DAtVector3AndForget("Bell", base.transform.position, 1f, 0.7f, 0f, null);
					break;
				case Drop.DropEnum.coin3:
					BattleController.EarnCoin(20);
					MasterAudio.PlaySound3DAtVector3AndForget("Bell", base.transform.position, 1f, 0.7f, 0f, null);
					break;
				case Drop.DropEnum.coin4:
					BattleController.EarnCoin(30);
					MasterAudio.PlaySound3DAtVector3AndForget("Bell", base.transform.position, 1f, 0.7f, 0f, null);
					break;
				}
			}
			base.gameObject.SetActive(false);
		}
	}
	
	private void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(base.transform.position, this.radius * base.transform.localScale.x);
	}
	
	/// <summary>
	/// Order matters: CheckPlayer compares against powerUp1, and Dragoon.PowerUp subtracts it to
	/// index DropFX.
	/// </summary>
	public enum DropEnum
	{
		none,
		coin1,
		coin2,
		coin3,
		coin4,
		powerUp1,
		powerUp2,
		powerUp3,
		powerUp4,
		powerUp5,
		powerUp6
	}
}
