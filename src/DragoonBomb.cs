/*
 * Area attack launched by Dragoon.UseBomb. Activate snapshots the protagonist's bomb damage and
 * starts the ritual particles; half a second later DelayEmit starts the blast particles and
 * enables hits. FixedUpdate then damages every active mob overlapping the bomb's box each step
 * until life runs out, when it stops all particles and clears the protagonist's bombing flag.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using SimpleMath;
using UnityEngine;

public class DragoonBomb : Actor
{
	public DamageType type;
	public ParticleEmitter[] ritualEmitter = new ParticleEmitter[2];
	public ParticleEmitter[] bombEmitter = new ParticleEmitter[2];
	private bool activated;
	private float life;
	private bool attacking;
	private Damage damage;
	
	/// <summary>
	/// Calling again while active restarts life at 3.5 + bonus and retakes the damage; the sound
	/// plays only on a fresh start.
	/// </summary>
	public void Activate(float bonusTime = 0f)
	{
		if (this.life <= 0f)
		{
			MasterAudio.PlaySoundAndForget("Bomb", 1f, null, 0f, null);
		}
		this.life = 3.5f + bonusTime;
		this.activated = true;
		for (int i = 0; i < this.ritualEmitter.Length; i++)
		{
			this.ritualEmitter[i].emit = true;
		}
		this.damage = BattleController.instance.protagonist.bombDamage(this.type);
		if (base.gameObject.activeSelf)
		{
			base.StartCoroutine(this.DelayEmit());
		}
	}
	
	private IEnumerator DelayEmit()
	{
		yield return new WaitForSeconds(0.5f);
		for (int i = 0; i < this.bombEmitter.Length; i++)
		{
			this.bombEmitter[i].emit = true;
		}
		this.attacking = true;
		yield break;
	}
	
	/// <summary>
	/// Inside FixedUpdate Time.deltaTime is the fixed step, so the snapshot is spread as a
	/// per-second rate; the critical roll is made per mob per step.
	/// </summary>
	private void FixedUpdate()
	{
		if (!this.activated)
		{
			return;
		}
		this.life -= Time.deltaTime;
		if (this.life <= 0f)
		{
			this.activated = false;
			for (int i = 0; i < this.ritualEmitter.Length; i++)
			{
				this.ritualEmitter[i].emit = false;
			}
			for (int j = 0; j < this.bombEmitter.Length; j++)
			{
				this.bombEmitter[j].emit = false;
			}
			BattleController.instance.protagonist.bombing = false;
			this.attacking = false;
		}
		else if (this.attacking)
		{
			for (int k = 0; k < BattleController.instance.ActiveMob.Count; k++)
			{
				if (BattleController.instance.ActiveMob[k].hitbox.isSphere)
				{
					if (CollisonCheck.CircleAndRect(BattleController.instance.ActiveMob[k].Center, BattleController.instance.ActiveMob[k].Size.x, this.Center, this.Size))
					{
						BattleController.instance.ActiveMob[k].Hurt(this.damage * (Dragoon.CriticalMultiplier * Time.deltaTime));
					}
				}
				else if (CollisonCheck.RectAndRect(this.Center, this.Size, BattleController.instance.ActiveMob[k].Center, BattleController.instance.ActiveMob[k].Size))
				{
					BattleController.instance.ActiveMob[k].Hurt(this.damage * (Dragoon.CriticalMultiplier * Time.deltaTime));
				}
			}
		}
	}
}
