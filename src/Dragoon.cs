/*
 * Drives the player's dragon in battle and in town. GoToBattle reads the selected hero's skills,
 * owned items and stats into bonus timers, element multipliers and bullet ranks, then starts the
 * shooting coroutine, which fires the current element's formation from the object pool. Move and
 * LateUpdate turn drag input into clamped sideways motion and animator lean layers. PowerUp,
 * UseBomb, Hurt and Die set or clear the timed effects that Update counts down, switching
 * BattleController's DropFX indicators to match. The static properties read the last enabled
 * instance, so OnEnable must have run before they are used.
 */
using System.Collections;
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using UnityEngine;

public class Dragoon : Actor
{
	/// <summary>
	/// Set in OnEnable; every static property at the end of the class reads through it.
	/// </summary>
	private static Dragoon instance;
	/// <summary>
	/// Base gain from drag distance to movement; actualSpeed is this scaled by sensitivity, and
	/// maxSpeed caps a single Move step in world units.
	/// </summary>
	public float speed = 0.05f;
	public float maxSpeed = 0.8f;
	public Animator anim;
	public CannonEnum cannon;
	/// <summary>
	/// Base damage factors per element, index 0 fire, 1 water, 2 wind; GoToBattle copies them into
	/// actualElement before applying item boosts.
	/// </summary>
	public float[] elementMultiplier = new float[3];
	public float damageMultiplier;
	public float fireRateMultiplier;
	public Hitbox collector;
	public DragoonBomb bomb;
	/// <summary>
	/// Drag gain after the sensitivity setting, set by GoToBattle and SetSensitivity.
	/// </summary>
	private float actualSpeed;
	/// <summary>
	/// steered keeps LateUpdate blending the lean layers until both weights reach zero; steer is 1
	/// for a left lean, -1 for right, 0 for straight.
	/// </summary>
	private bool steered;
	private int steer;
	private float leftSteer;
	private float rightSteer;
	/// <summary>
	/// Seconds left before a lean falls back to straight; Move resets it to 0.4 on any sideways
	/// input.
	/// </summary>
	private float flyStraightTimer;
	private BulletFormation[] fireBullets;
	private BulletFormation[] waterBullets;
	private BulletFormation[] windBullets;
	/// <summary>
	/// Element multipliers after item boosts; they scale each fired bullet and the bomb's damage.
	/// </summary>
	private float[] actualElement = new float[]
	{
		1f,
		1f,
		1f
	};
	private float[] bulletRate = new float[3];
	/// <summary>
	/// Formation rank per element; GoToBattle overwrites these with the hero's stats and
	/// UpdateBullet caps increments at 50.
	/// </summary>
	private int[] bulletRank = new int[]
	{
		1,
		3,
		40
	};
	/// <summary>
	/// Seconds between volleys before fireRateMultiplier and double attack, computed as 0.2 divided
	/// by the current element's rate.
	/// </summary>
	private float reloadTime;
	/// <summary>
	/// Effect timers in seconds; each effect is on while its value is above zero, and Update (or
	/// LateUpdate for invincibility) counts it down.
	/// </summary>
	private float invincibleTime;
	private float doubleAtk;
	private float magnet;
	private float chargeAtk;
	private float shield;
	private float petUp;
	[HideInInspector]
	public bool bombing;
	private bool inTown;
	/// <summary>
	/// Hero skill bonuses; GoToBattle fills the selected hero's group and zeroes the others.
	/// </summary>
	private float chargeBonusTime;
	private float petUpBonusTime;
	public static float powerUpDropUp;
	public static float chargeDropUp;
	public static float gemDropUp;
	private float dblAtkBonusTime;
	private float wpnUpBonusPower;
	public static float dblAtkDropUp;
	public static float wpnUpDropUp;
	public static float petUpDropUp;
	private float bombBonusTime;
	private float magnetBonusTime;
	private float shieldBonusTime;
	public static float dblCoinChance;
	public static float magnetDropUp;
	public static float shieldDropUp;
	public static float petFireUp;
	
	
	/// <summary>
	/// Each unlocked hero turns its skill levels into bonuses and zeroes the other two heroes'
	/// groups; a locked entry zeroes only its own group, leaving the others as an earlier battle
	/// set them. For example, Dragoon with skill[0] of 4 gets chargeBonusTime 4 * 0.25 = 1 second.
	/// </summary>
	public void GoToBattle()
	{
		switch ((Protagonist)(int)DragoonSave.instance.selectedChar)
		{
			case Protagonist.Dragoon:
				this.chargeBonusTime = DragoonSave.CurrentHero.skill[0] * 0.25f;
				this.petUpBonusTime = DragoonSave.CurrentHero.skill[1] * 0.7f;
				Dragoon.powerUpDropUp = DragoonSave.CurrentHero.skill[3] * 0.005f;
				Dragoon.chargeDropUp = DragoonSave.CurrentHero.skill[4] * 0.001f;
				Dragoon.gemDropUp = DragoonSave.CurrentHero.skill[5] * 0.005f;
				this.dblAtkBonusTime = 0f;
				this.wpnUpBonusPower = 0f;
				Dragoon.dblAtkDropUp = 0f;
				Dragoon.wpnUpDropUp = 0f;
				Dragoon.petUpDropUp = 0f;
				this.bombBonusTime = 0f;
				this.magnetBonusTime = 0f;
				this.shieldBonusTime = 0f;
				Dragoon.dblCoinChance = 0f;
				Dragoon.magnetDropUp = 0f;
				Dragoon.shieldDropUp = 0f;
				Dragoon.petFireUp = 0f;
				break;
			case Protagonist.Pimm:
				this.dblAtkBonusTime = DragoonSave.CurrentHero.skill[0] * 0.7f;
				this.wpnUpBonusPower = DragoonSave.CurrentHero.skill[1] * 0.03f;
				Dragoon.dblAtkDropUp = DragoonSave.CurrentHero.skill[2] * 0.001f;
				Dragoon.wpnUpDropUp = DragoonSave.CurrentHero.skill[3] * 0.001f;
				Dragoon.petUpDropUp = DragoonSave.CurrentHero.skill[4] * 0.001f;
				this.bombBonusTime = DragoonSave.CurrentHero.skill[5] * 0.2f;
				this.magnetBonusTime = 0f;
				this.shieldBonusTime = 0f;
				Dragoon.dblCoinChance = 0f;
				Dragoon.magnetDropUp = 0f;
				Dragoon.shieldDropUp = 0f;
				Dragoon.petFireUp = 0f;
				this.chargeBonusTime = 0f;
				this.petUpBonusTime = 0f;
				Dragoon.powerUpDropUp = 0f;
				Dragoon.chargeDropUp = 0f;
				Dragoon.gemDropUp = 0f;
				break;
			case Protagonist.Marcus:
				this.magnetBonusTime = DragoonSave.CurrentHero.skill[0] * 0.7f;
				this.shieldBonusTime = DragoonSave.CurrentHero.skill[1] * 3f;
				Dragoon.dblCoinChance = DragoonSave.CurrentHero.skill[2] * 0.05f;
				Dragoon.magnetDropUp = DragoonSave.CurrentHero.skill[3] * 0.001f;
				Dragoon.shieldDropUp = DragoonSave.CurrentHero.skill[4] * 0.001f;
				Dragoon.petFireUp = DragoonSave.CurrentHero.skill[5] * 0.05f;
				this.chargeBonusTime = 0f;
				this.petUpBonusTime = 0f;
				Dragoon.powerUpDropUp = 0f;
				Dragoon.chargeDropUp = 0f;
				Dragoon.gemDropUp = 0f;
				this.dblAtkBonusTime = 0f;
				this.wpnUpBonusPower = 0f;
				Dragoon.dblAtkDropUp = 0f;
				Dragoon.wpnUpDropUp = 0f;
				Dragoon.petUpDropUp = 0f;
				this.bombBonusTime = 0f;
				break;
			case Protagonist.DragoonLocked:
				this.chargeBonusTime = 0f;
				this.petUpBonusTime = 0f;
				Dragoon.powerUpDropUp = 0f;
				Dragoon.chargeDropUp = 0f;
				Dragoon.gemDropUp = 0f;
				break;
			case Protagonist.PimmLocked:
				this.dblAtkBonusTime = 0f;
				this.wpnUpBonusPower = 0f;
				Dragoon.dblAtkDropUp = 0f;
				Dragoon.wpnUpDropUp = 0f;
				Dragoon.petUpDropUp = 0f;
				this.bombBonusTime = 0f;
				break;
			case Protagonist.MarcusLocked:
				this.magnetBonusTime = 0f;
				this.shieldBonusTime = 0f;
				Dragoon.dblCoinChance = 0f;
				Dragoon.magnetDropUp = 0f;
				Dragoon.shieldDropUp = 0f;
				Dragoon.petFireUp = 0f;
				break;
		}
		// Only hatchlings whose objects are active receive the fire bonus.
		if (Dragoon.petFireUp > 0f)
		{
			if (DragoonTown.instance.hatchlings[0].gameObject.activeSelf)
			{
				DragoonTown.instance.hatchlings[0].FireUp(Dragoon.petFireUp);
			}
			if (DragoonTown.instance.hatchlings[1].gameObject.activeSelf)
			{
				DragoonTown.instance.hatchlings[1].FireUp(Dragoon.petFireUp);
			}
		}
		// DropFX[2] is the same indicator the charge power-up lights; the speed-up is applied only
		// if no charge is already running, as in PowerUp.
		if (UseItemTab.instance.items.Contains("CONSUM007C"))
		{
			BattleController.instance.DropFX[2].SetActive(true);
			if (this.chargeAtk <= 0f)
			{
				ScrollBackground.instance.speedModifier = 30f;
				this.anim.speed = 2f;
			}
			this.chargeAtk = 6f;
			this.invincibleTime = 6f;
			BattleController.Wave = 7f;
		}
		// Ranks and multipliers are reset from the hero's stats and base values every battle, so
		// boosts from an earlier battle don't accumulate.
		for (int i = 0; i < 3; i++)
		{
			this.bulletRank[i] = DragoonSave.CurrentHero.stats[i];
			this.actualElement[i] = this.elementMultiplier[i];
		}
		// Boosts stack by multiplying: owning both the C and the A item for one element gives 1.2
		// * 1.6 = 1.92 times its base.
		if (UseItemTab.instance.items.Contains("CONSUM004C"))
		{
			this.actualElement[0] *= 1.2f;
		}
		if (UseItemTab.instance.items.Contains("CONSUM005C"))
		{
			this.actualElement[1] *= 1.2f;
		}
		if (UseItemTab.instance.items.Contains("CONSUM006C"))
		{
			this.actualElement[2] *= 1.2f;
		}
		if (UseItemTab.instance.items.Contains("CONSUM004A"))
		{
			this.actualElement[0] *= 1.6f;
		}
		if (UseItemTab.instance.items.Contains("CONSUM005A"))
		{
			this.actualElement[1] *= 1.6f;
		}
		if (UseItemTab.instance.items.Contains("CONSUM006A"))
		{
			this.actualElement[2] *= 1.6f;
		}
		// Rebuilds formations, rates and reloadTime from the new ranks without raising them.
		this.UpdateBullet(0);
		base.transform.position = new Vector3(0f, -10.3f, -10f);
		// Coroutines can't start on an inactive object, so shooting and the gesture hookup wait
		// for an active one.
		if (base.gameObject.activeSelf)
		{
			this.anim.SetBool("town", false);
			base.StartCoroutine(this.shooting());
			// Vertical gestures cycle the element through ChangeBullet.
			BattleController.instance.GestureVertical = new GenericCallback<bool>(this.ChangeBullet);
		}
		this.inTown = false;
		// At least 2 seconds; Max keeps the item's 6 seconds of invincibility for its charge.
		this.invincibleTime = Mathf.Max(this.invincibleTime, 2f);
		// Mathf.Lerp clamps its factor, so the gain spans 0.5 to 1.5 times speed: sensitivity 0.5
		// with speed 0.05 gives 0.05.
		this.actualSpeed = this.speed * Mathf.Lerp(0.5f, 1.5f, SystemSettings.SettingData.instance.sensitivity);
	}
	
	/// <summary>
	/// Same formula as at the end of GoToBattle, applied when the setting changes mid-flight.
	/// </summary>
	public void SetSensitivity(float sensitivity)
	{
		this.actualSpeed = this.speed * Mathf.Lerp(0.5f, 1.5f, sensitivity);
	}
	
	public void GoToTown()
	{
		// inTown is set before SetActive so the OnEnable it triggers doesn't start shooting.
		this.inTown = true;
		base.gameObject.SetActive(true);
		base.StartCoroutine(this.flyingInTown(new Vector3(0f, -41.2f, -10f), new Vector3(0f, -36.5f, -10f), 0.8f));
	}
	
	/// <summary>
	/// Two clamped lerps of 1 / _speed seconds each (1.25 s at 0.8): first to 2 units above end,
	/// then back down onto it. The lean layers are zeroed first so no steering tilt is left over.
	/// </summary>
	private IEnumerator flyingInTown(Vector3 start, Vector3 end, float _speed)
	{
		float timer = 0f;
		this.anim.SetBool("town", false);
		this.anim.SetLayerWeight(1, 0f);
		this.anim.SetLayerWeight(2, 0f);
		while (timer < 1f)
		{
			timer += Time.deltaTime * _speed;
			base.transform.position = Vector3.Lerp(start, end + Vector3.up * 2f, timer);
			yield return null;
		}
		timer = 0f;
		while (timer < 1f)
		{
			timer += Time.deltaTime * _speed;
			base.transform.position = Vector3.Lerp(end + Vector3.up * 2f, end, timer);
			yield return null;
		}
		// Town controls return only after the landing and a half-second pause.
		yield return new WaitForSeconds(0.5f);
		this.anim.SetBool("town", true);
		DragoonTown.instance.ToggleButtons(true);
		yield break;
	}
	
	/// <summary>
	/// Every enable grants 2 seconds of invincibility and registers this object as the static
	/// instance.
	/// </summary>
	private void OnEnable()
	{
		if (!this.inTown)
		{
			base.StartCoroutine(this.shooting());
		}
		this.invincibleTime = 2f;
		Dragoon.instance = this;
	}
	
	/// <summary>
	/// A positive increment raises every element by one rank up to 50, not just the current cannon.
	/// Formations and rates are then fetched for all three, and reloadTime follows the current
	/// cannon: a rate of 2 gives 0.2 / 2 = 0.1 s.
	/// </summary>
	private void UpdateBullet(int increment = 0)
	{
		if (increment > 0)
		{
			for (int i = 0; i < this.bulletRank.Length; i++)
			{
				if (this.bulletRank[i] < 50)
				{
					this.bulletRank[i]++;
				}
			}
		}
		this.fireBullets = DragoonConfig.instance.BulletFormation("fire", this.bulletRank[0]);
		this.waterBullets = DragoonConfig.instance.BulletFormation("water", this.bulletRank[1]);
		this.windBullets = DragoonConfig.instance.BulletFormation("wind", this.bulletRank[2]);
		this.bulletRate[0] = DragoonConfig.instance.BulletSpeed("fire", this.bulletRank[0]);
		this.bulletRate[1] = DragoonConfig.instance.BulletSpeed("water", this.bulletRank[1]);
		this.bulletRate[2] = DragoonConfig.instance.BulletSpeed("wind", this.bulletRank[2]);
		this.reloadTime = 0.2f / this.bulletRate[(int)this.cannon];
	}
	
	/// <summary>
	/// Weighs the element's current formation by the last character of each bullet id ('1' = 1, '2'
	/// = 2.5, '3' = 6, anything else 0), then scales by element multiplier, rate, a per-element
	/// factor and 1.8. Example: fire bullets ending 1, 1, 2 weigh 4.5; at multiplier 1.2 and rate 2
	/// that is 4.5 * 1.2 * 2 * 20 * 1.8 = 388.8. DragoonBomb applies this multiplied by the step's
	/// delta time.
	/// </summary>
	public Damage bombDamage(DamageType element)
	{
		Damage result = default(Damage);
		float weight = 0f;
		switch (element)
		{
		case DamageType.fire:
			for (int i = 0; i < this.fireBullets.Length; i++)
			{
				switch (this.fireBullets[i].bullet[this.fireBullets[i].bullet.Length - 1])
				{
				case '1':
					weight += 1f;
					break;
				case '2':
					weight += 2.5f;
					break;
				case '3':
					weight += 6f;
					break;
				}
			}
			result.type = DamageType.fire;
			result.amount = weight * this.actualElement[0] * this.bulletRate[0] * 20f;
			break;
		case DamageType.water:
			for (int j = 0; j < this.waterBullets.Length; j++)
			{
				switch (this.waterBullets[j].bullet[this.waterBullets[j].bullet.Length - 1])
				{
				case '1':
					weight += 1f;
					break;
				case '2':
					weight += 2.5f;
					break;
				case '3':
					weight += 6f;
					break;
				}
			}
			result.type = DamageType.water;
			result.amount = weight * this.actualElement[1] * this.bulletRate[1] * 24f;
			break;
		case DamageType.wind:
			for (int k = 0; k < this.windBullets.Length; k++)
			{
				switch (this.windBullets[k].bullet[this.windBullets[k].bullet.Length - 1])
				{
				case '1':
					weight += 1f;
					break;
				case '2':
					weight += 2.5f;
					break;
				case '3':
					weight += 6f;
					break;
				}
			}
			result.type = DamageType.wind;
			result.amount = weight * this.actualElement[2] * this.bulletRate[2] * 16f;
			break;
		}
		// An element outside the three cases leaves amount at 0, so the result stays 0.
		result.amount *= 1.8f;
		result.effect = DamageEffect.instakill;
		result.magnitude = 1f;
		return result;
	}
	
	/// <summary>
	/// Invincibility lasts until one second after the bomb's 3.5 + bonus life unless a longer one
	/// is running. bombing pauses shooting and stays true until DragoonBomb clears it when that
	/// life ends.
	/// </summary>
	public void UseBomb()
	{
		this.bombing = true;
		this.invincibleTime = Mathf.Max(this.invincibleTime, 4.5f + this.bombBonusTime);
		this.bomb.Activate(this.bombBonusTime);
	}
	
	/// <summary>
	/// Relies on DropEnum order: powerUp1 to powerUp6 index DropFX slots 0 to 5. Most effects
	/// restart at a fixed length plus the hero bonus, while the charge keeps whichever remaining
	/// time is longer.
	/// </summary>
	public void PowerUp(Drop.DropEnum drop)
	{
		BattleController.instance.DropFX[drop - Drop.DropEnum.powerUp1].SetActive(true);
		switch (drop)
		{
			case Drop.DropEnum.powerUp1:
				this.doubleAtk = 10f + this.dblAtkBonusTime;
				break;
			case Drop.DropEnum.powerUp2:
				this.magnet = 10f + this.magnetBonusTime;
				break;
			case Drop.DropEnum.powerUp3:
				// Scroll and animation speed-up apply only on entering a charge, so extending one
				// doesn't reapply them.
				if (this.chargeAtk <= 0f)
				{
					ScrollBackground.instance.speedModifier = 30f;
					this.anim.speed = 2f;
				}
				this.chargeAtk = Mathf.Max(this.chargeAtk, 3f + this.chargeBonusTime);
				this.invincibleTime = Mathf.Max(this.invincibleTime, 3f + this.chargeBonusTime);
				break;
			case Drop.DropEnum.powerUp4:
				this.shield = 24f + this.shieldBonusTime;
				break;
			case Drop.DropEnum.powerUp5:
				// A weapon upgrade may grant a free extra effect with chance wpnUpBonusPower;
				// Pimm's skill[1] of 5 gives 0.15. The integer Random.Range excludes 5, so bonus
				// is 0 to 4.
				this.UpdateBullet(1);
				if (Random.value < this.wpnUpBonusPower)
				{
					int bonus = Random.Range(0, 5);
					// The bonus shows its indicator as a picked-up power-up does (powerUp6 is slot 5).
					BattleController.instance.DropFX[(bonus == 4) ? 5 : bonus].SetActive(true);
					if (bonus == 0)
					{
						goto case Drop.DropEnum.powerUp1;
					}
					if (bonus == 1)
					{
						goto case Drop.DropEnum.powerUp2;
					}
					if (bonus == 2)
					{
						goto case Drop.DropEnum.powerUp3;
					}
					if (bonus == 3)
					{
						goto case Drop.DropEnum.powerUp4;
					}
					if (bonus == 4)
					{
						goto case Drop.DropEnum.powerUp6;
					}
				}
				break;
			case Drop.DropEnum.powerUp6:
				this.petUp = 10f + this.petUpBonusTime;
				break;
		}
	}
	
	/// <summary>
	/// Cycles through the three elements with wraparound: down from wind (2) gives 3, wrapped to
	/// fire (0); up from fire gives -1, wrapped to wind. reloadTime then follows the new element's
	/// rate.
	/// </summary>
	public void ChangeBullet(bool up)
	{
		int next = (int)this.cannon + ((!up) ? 1 : -1);
		if (next > 2)
		{
			next -= 3;
		}
		if (next < 0)
		{
			next += 3;
		}
		this.cannon = (CannonEnum)next;
		this.reloadTime = 0.2f / this.bulletRate[(int)this.cannon];
		BattleController.instance.UpdateCannon();
	}
	
	/// <summary>
	/// Loops until the object is disabled. Each volley waits reloadTime * fireRateMultiplier,
	/// halved during double attack, then fires the current formation unless charging or bombing. A
	/// bullet lower in y than the previous one is held back about dist / 40 seconds, and that wait
	/// already counts toward the next reload because timer was reset before firing.
	/// </summary>
	private IEnumerator shooting()
	{
		yield return null;
		float timer = 0f;
		float lastBullet = 0f;
		for (;;)
		{
			// Re-evaluated every frame, so a new cannon, rank or double attack changes a wait
			// already in progress.
			while (timer < this.reloadTime * this.fireRateMultiplier * ((this.doubleAtk <= 0f) ? 1f : 0.5f))
			{
				timer += Time.deltaTime;
				yield return null;
			}
			timer = 0f;
			if (this.chargeAtk <= 0f && !this.bombing)
			{
				switch (this.cannon)
				{
				case CannonEnum.fire:
					lastBullet = this.fireBullets[0].y;
					for (int i = 0; i < this.fireBullets.Length; i++)
					{
						// Bullets at the same or a higher y than the previous one fire in the same
						// frame.
						float dist = lastBullet - this.fireBullets[i].y;
						if (dist > 0f)
						{
							for (float d = 0f; d < dist; d += 40f * Time.deltaTime)
							{
								timer += Time.deltaTime;
								yield return null;
							}
						}
						if (i >= fireBullets.Length) break;
						ObjectPool.instance.GetObj<Bullet>(this.fireBullets[i].bullet).Setup(base.transform, 2f, this.fireBullets[i].x, this.fireBullets[i].angle, this.actualElement[0] * this.damageMultiplier);
						lastBullet = this.fireBullets[i].y;
					}
					break;
				case CannonEnum.water:
					lastBullet = this.waterBullets[0].y;
					for (int i = 0; i < this.waterBullets.Length; i++)
					{
						float dist = lastBullet - this.waterBullets[i].y;
						if (dist > 0f)
						{
							for (float d = 0f; d < dist; d += 40f * Time.deltaTime)
							{
								timer += Time.deltaTime;
								yield return null;
							}
						}
						if (i >= waterBullets.Length) break;
						// Water bullets ignore the formation's angle and are given 0.
						ObjectPool.instance.GetObj<Bullet>(this.waterBullets[i].bullet).Setup(base.transform, 2f, this.waterBullets[i].x, 0f, this.actualElement[1] * this.damageMultiplier);
						lastBullet = this.waterBullets[i].y;
					}
					break;
				case CannonEnum.wind:
					lastBullet = this.windBullets[0].y;
					for (int i = 0; i < this.windBullets.Length; i++)
					{
						float dist = lastBullet - this.windBullets[i].y;
						if (dist > 0f)
						{
							for (float d = 0f; d < dist; d += 40f * Time.deltaTime)
							{
								timer += Time.deltaTime;
								yield return null;
							}
						}
						if (i >= windBullets.Length) break;
						// Wind multiplies each formation angle by 1.5.
						ObjectPool.instance.GetObj<Bullet>(this.windBullets[i].bullet).Setup(base.transform, 2f, this.windBullets[i].x, this.windBullets[i].angle * 1.5f, this.actualElement[2] * this.damageMultiplier);
						lastBullet = this.windBullets[i].y;
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Checks in order: inactive, invincible, shielded. A shield absorbs one hit, ends, and gives 1
	/// second of invincibility; any other hit kills.
	/// </summary>
	public void Hurt(Damage damage)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (this.invincibleTime > 0f)
		{
			return;
		}
		if (this.shield > 0f)
		{
			this.shield = 0f;
			this.invincibleTime = 1f;
			BattleController.instance.DropFX[3].SetActive(false);
			return;
		}
		this.Die();
	}
	
	/// <summary>
	/// Clears every running effect and its indicator so none carries into the next enable, then
	/// sets inTown so Update and LateUpdate return early before the object is disabled.
	/// </summary>
	public void Die()
	{
		ObjectPool.instance.GetObj<GFX>("explode").Setup(base.transform.position);
		this.shield = 0f;
		this.invincibleTime = 0f;
		BattleController.instance.DropFX[3].SetActive(false);
		this.doubleAtk = 0f;
		BattleController.instance.DropFX[0].SetActive(false);
		this.magnet = 0f;
		BattleController.instance.DropFX[1].SetActive(false);
		this.petUp = 0f;
		BattleController.instance.DropFX[2].SetActive(false);
		// A running charge is undone as its end in Update undoes it.
		if (this.chargeAtk > 0f)
		{
			ScrollBackground.instance.speedModifier = 0f;
			this.anim.speed = 1f;
		}
		this.chargeAtk = 0f;
		BattleController.instance.ProtagonistDie();
		this.inTown = true;
		base.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Counts each effect down once per frame; when one crosses zero its indicator goes off, and
	/// the end of a charge leaves 1 second of invincibility and restores scroll and animation
	/// speed. petUp counts down without touching any indicator.
	/// </summary>
	private void Update()
	{
		if (this.inTown)
		{
			return;
		}
		if (this.doubleAtk > 0f)
		{
			this.doubleAtk -= Time.deltaTime;
			if (this.doubleAtk <= 0f)
			{
				BattleController.instance.DropFX[0].SetActive(false);
			}
		}
		if (this.magnet > 0f)
		{
			this.magnet -= Time.deltaTime;
			if (this.magnet <= 0f)
			{
				BattleController.instance.DropFX[1].SetActive(false);
			}
		}
		if (this.chargeAtk > 0f)
		{
			this.chargeAtk -= Time.deltaTime;
			if (this.chargeAtk <= 0f)
			{
				this.invincibleTime = 1f;
				ScrollBackground.instance.speedModifier = 0f;
				this.anim.speed = 1f;
				BattleController.instance.DropFX[2].SetActive(false);
			}
		}
		if (this.shield > 0f)
		{
			this.shield -= Time.deltaTime;
			if (this.shield <= 0f)
			{
				BattleController.instance.DropFX[3].SetActive(false);
			}
		}
		if (this.petUp > 0f)
		{
			this.petUp -= Time.deltaTime;
		}
	}
	
	/// <summary>
	/// invincibleTime is counted before the steering early-out, so it runs even when not steering.
	/// Lean: once Move's 0.4 s timer runs out steer returns to 0 and both weights fall at 6.5 per
	/// second, about 0.15 s from full, after which steered goes false and the layers are left
	/// alone.
	/// </summary>
	private void LateUpdate()
	{
		if (this.inTown)
		{
			return;
		}
		if (this.invincibleTime > 0f)
		{
			this.invincibleTime -= Time.deltaTime;
		}
		if (!this.steered)
		{
			return;
		}
		if (this.flyStraightTimer > 0f)
		{
			this.flyStraightTimer -= Time.deltaTime;
		}
		if (this.flyStraightTimer <= 0f)
		{
			this.steer = 0;
		}
		switch (this.steer)
		{
			case 0:
				if (this.leftSteer > 0f)
				{
					this.leftSteer -= Time.deltaTime * 6.5f;
				}
				if (this.rightSteer > 0f)
				{
					this.rightSteer -= Time.deltaTime * 6.5f;
				}
				if (this.leftSteer < 0f)
				{
					this.leftSteer = 0f;
				}
				if (this.rightSteer < 0f)
				{
					this.rightSteer = 0f;
				}
				if (this.leftSteer == 0f && this.rightSteer == 0f)
				{
					this.steered = false;
				}
				break;
			case 1:
				if (this.leftSteer < 1f)
				{
					this.leftSteer += Time.deltaTime * 6.5f;
				}
				if (this.rightSteer > 0f)
				{
					this.rightSteer -= Time.deltaTime * 6.5f;
				}
				if (this.leftSteer > 1f)
				{
					this.leftSteer = 1f;
				}
				if (this.rightSteer < 0f)
				{
					this.rightSteer = 0f;
				}
				break;
			case -1:
				if (this.leftSteer > 0f)
				{
					this.leftSteer -= Time.deltaTime * 6.5f;
				}
				if (this.rightSteer < 1f)
				{
					this.rightSteer += Time.deltaTime * 6.5f;
				}
				if (this.leftSteer < 0f)
				{
					this.leftSteer = 0f;
				}
				if (this.rightSteer > 1f)
				{
					this.rightSteer = 1f;
				}
				break;
		}
		this.anim.SetLayerWeight(1, this.leftSteer);
		this.anim.SetLayerWeight(2, this.rightSteer);
	}
	
	/// <summary>
	/// Moves sideways by delta.x * actualSpeed clamped to maxSpeed, then keeps x within -8 to 8:
	/// delta.x 20 at gain 0.05 gives 1.0, cut to 0.8. Negative delta leans left (steer 1), positive
	/// leans right, and zero leaves the lean and its timer as they are.
	/// </summary>
	public void Move(Vector2 delta)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		base.transform.position += Vector3.right * Mathf.Clamp(delta.x * this.actualSpeed, -this.maxSpeed, this.maxSpeed);
		if (base.transform.position.x > 8f)
		{
			base.transform.position = new Vector3(8f, base.transform.position.y, base.transform.position.z);
		}
		else if (base.transform.position.x < -8f)
		{
			base.transform.position = new Vector3(-8f, base.transform.position.y, base.transform.position.z);
		}
		if (delta.x < 0f)
		{
			this.steer = 1;
			this.steered = true;
			this.flyStraightTimer = 0.4f;
		}
		else if (delta.x > 0f)
		{
			this.steer = -1;
			this.steered = true;
			this.flyStraightTimer = 0.4f;
		}
	}
	
	/// <summary>
	/// Red shows the hitbox and blue the pickup collector, both scaled by localScale.x only.
	/// </summary>
	protected override void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.red;
		if (this.hitbox.isSphere)
		{
			Gizmos.DrawWireSphere(base.transform.position + this.hitbox.Center * base.transform.localScale.x, this.hitbox.Size.x * base.transform.localScale.x);
		}
		else
		{
			Gizmos.DrawWireCube(base.transform.position + this.hitbox.Center * base.transform.localScale.x, this.hitbox.Size * base.transform.localScale.x);
		}
		Gizmos.color = Color.blue;
		if (this.collector.isSphere)
		{
			Gizmos.DrawWireSphere(base.transform.position + this.collector.Center * base.transform.localScale.x, this.collector.Size.x * base.transform.localScale.x);
		}
		else
		{
			Gizmos.DrawWireCube(base.transform.position + this.collector.Center * base.transform.localScale.x, this.collector.Size * base.transform.localScale.x);
		}
	}
	
	public static float PetPower
	{
		get
		{
			// Pets deal double power while petUp runs.
			return (Dragoon.instance.petUp <= 0f) ? 1f : 2f;
		}
	}
	
	public static float CriticalMultiplier
	{
		get
		{
			// Rolls anew on every read: 5% chance of 2, otherwise 1.
			if (Random.value < 0.05f)
			{
				return 2f;
			}
			return 1f;
		}
	}
	
	public static bool MagnetOn
	{
		get
		{
			return Dragoon.instance.magnet > 0f;
		}
	}
	
	public static bool ChargeAtkOn
	{
		get
		{
			return Dragoon.instance.chargeAtk > 0f;
		}
	}
	
	public static bool DoubleAtkOn
	{
		get
		{
			return Dragoon.instance.doubleAtk > 0f;
		}
	}
}
