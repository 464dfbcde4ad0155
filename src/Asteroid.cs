/*
 * Pooled falling asteroid. Setup places and activates it, and Update drops it each frame until it
 * passes a floor that depends on speed. Enabling or disabling it adds or removes it from
 * BattleController's active mobs and Dismiss event. Only charge damage breaks it.
 */
using DarkTonic.MasterAudio;
using UnityEngine;

public class Asteroid : Mob
{
	private void OnEnable()
	{
		BattleController.instance.ActiveMob.Add(this);
		BattleController.instance.Dismiss += this.dismiss;
	}

	private void OnDisable()
	{
		BattleController.instance.ActiveMob.Remove(this);
		BattleController.instance.Dismiss -= this.dismiss;
	}

	public override void Hurt(Damage damage)
	{
		if (damage.effect == DamageEffect.charge)
		{
			this.dismiss();
		}
	}

	protected override void dismiss()
	{
		// This guard stops the effects from spawning twice when both the Dismiss event and a
		// charge hit reach an asteroid that is already inactive.
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		ObjectPool.instance.GetObj<GFX>("explode").Setup(base.transform.position);
		ObjectPool.instance.GetObj<GFX>("rockBreak").Setup(base.transform.position);
		base.gameObject.SetActive(false);
	}

	protected override void Update()
	{
		base.transform.position -= Vector3.up * (this.dropSpeed + ((!Dragoon.ChargeAtkOn) ? 0f : 30f)) * Time.deltaTime;
		// The floor drops with speed: at dropSpeed 10 it is -31, or -61 while the charge attack is
		// on.
		if (base.transform.position.y < -21f - (this.dropSpeed + ((!Dragoon.ChargeAtkOn) ? 0f : 30f)))
		{
			base.gameObject.SetActive(false);
		}
		this.CheckPlayer();
	}

	public void Setup(Vector3 position, float speed)
	{
		if (base.gameObject.activeSelf)
		{
			return;
		}
		this.dropSpeed = speed;
		base.transform.position = position;
		base.gameObject.SetActive(true);
	}
}
