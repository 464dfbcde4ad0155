/*
 * A player bullet that is listed in ActiveShield while enabled, so enemy projectiles that touch it
 * disable both.
 */
using SimpleMath;
using DarkTonic.MasterAudio;
using UnityEngine;

public class BulletShield : Bullet
{
	protected override void OnEnable()
	{
		life = lifeTime;
		BattleController.instance.ActiveShield.Add(this);
	}
	
	private void OnDisable()
	{
		BattleController.instance.ActiveShield.Remove(this);
	}
}
