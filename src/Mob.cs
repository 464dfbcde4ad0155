/*
 * Defines an enemy that falls down the screen and counts as a target only while enabled, through
 * its entry in BattleController.ActiveMob. Each frame Update moves it down, faster during a charge
 * attack, and CheckPlayer tests it against the protagonist. Hurt applies element multipliers,
 * poison and kill-chance effects. dismiss spawns the explosion, power-ups and coins, adds score by
 * height and deactivates the mob. Setup must be called on an inactive pooled mob, and its final
 * SetActive registers it.
 */
using System;
using UnityEngine;
using System.Collections;

public class Mob : Actor
{
	public SkeletonAnimator spine;
	public Animator mecanim;
	public string mobName;
	protected string skin;
	protected DamageType element;
	protected float maxHitpoint;
	/// <summary>
	/// Static, so one rate is shared by every mob.
	/// </summary>
	public static float powerUpDropRate;

	float poisonTimer;
	float poisonDmg;
	bool poisoned;

	void OnEnable()
	{
		// Deactivation stops poisonTick before it resets the tint, so poison state and colour are
		// cleared here.
		ClearStatus();
		BattleController.instance.ActiveMob.Add(this);
		spine.skeleton.SetColor(Color.white);
	}

	protected void ClearStatus()
	{
		poisoned = false;
		poisonTimer = 0;
		poisonDmg = 0;
	}

	void OnDisable()
	{
		BattleController.instance.ActiveMob.Remove(this);
	}

	protected virtual void Update()
	{
		// Leaving the screen deactivates the mob without dismiss, so it gives no drops and no
		// score.
		if(transform.position.y < -22)
		{
			gameObject.SetActive(false);
			return;
		}
		transform.position -= Vector3.up*(dropSpeed +(Dragoon.ChargeAtkOn?30: 0))*Time.deltaTime;

		CheckPlayer();
	}

	protected void CheckPlayer()
	{
		// During a charge, touching the collector's bounds destroys the mob with full rewards.
		// Otherwise the protagonist takes 99 basic damage. A sphere hitbox passes Size.x to the
		// circle test.
		if(Dragoon.ChargeAtkOn)
		{
			if(hitbox.isSphere )
			{
				if(SimpleMath.CollisonCheck.CircleAndRect(
					Center, Size.x, 
					BattleController.instance.protagonist.collector.realCenter(BattleController.instance.protagonist.transform),
					BattleController.instance.protagonist.collector.realSize(BattleController.instance.protagonist.transform)))
					dismiss();
			}
			else if(SimpleMath.CollisonCheck.RectAndRect(
				Center, Size, 
				BattleController.instance.protagonist.collector.realCenter(BattleController.instance.protagonist.transform),
				BattleController.instance.protagonist.collector.realSize(BattleController.instance.protagonist.transform)))
				dismiss();
		}
		else
		{
			if(hitbox.isSphere )
			{
				if(SimpleMath.CollisonCheck.CircleAndRect(
					Center, Size.x, 
					BattleController.instance.protagonist.Center, BattleController.instance.protagonist.Size))
					BattleController.instance.protagonist.Hurt(new Damage(DamageType.basic, 99));
			}
			else if(SimpleMath.CollisonCheck.RectAndRect(
				Center, Size, 
				BattleController.instance.protagonist.Center, BattleController.instance.protagonist.Size))
			BattleController.instance.protagonist.Hurt(new Damage(DamageType.basic, 99));
		}
			
	}

	public virtual void Hurt(Damage damage)
	{
		if(damage.effect == DamageEffect.poison)
		{
			TakePoison(damage);
		}
		else
		{
			float amount = damage.amount;
			// Basic damage is never scaled. A basic mob takes ×1.5 from any element; otherwise the
			// enum difference element − type decides: −1 or 2 gives ×1.3, 1 or −2 gives ×0.7, and
			// 0 leaves it as it is. For example, element 1 and type 2 give −1, so ×1.3.
			if(damage.type != DamageType.basic)
			{
				if(element == DamageType.basic)
				{
					amount *= 1.5f;
				}
				else
				{
					int offset = ((int)element - (int)damage.type);
					if(offset == -1 || offset == 2)
						amount *= 1.3f;
					else if(offset == 1 || offset == -2)
						amount *= 0.7f;
				}
			}

			hitpoint -= amount;
		}
		switch(damage.effect)
		{
		case DamageEffect.instakill:
			// Kills when magnitude is at least the roll, so a magnitude of 1 or more always kills.
			if(damage.magnitude >= UnityEngine.Random.value)
			{
				hitpoint = 0;
			}
			break;
		case DamageEffect.charge:
			if(damage.magnitude >= UnityEngine.Random.value)
			{
				hitpoint = 0;
			}
			break;
		}
		if(hitpoint <= 0)
		{
			// Reports the kill only for mobs with a non-empty name.
			if(mobName != null && mobName.Length > 0)
				BattleController.instance.MobKillReport(mobName, false);
			dismiss();
		}
		else
		{
			mecanim.SetTrigger("hit");
		}
	}

	protected void TakePoison(Damage damage)
	{
		// Compares total remaining poison (timer × damage). The stronger one is kept, and a tie
		// replaces it. With 3 s × 10 left, a new 5 s × 8 = 40 takes over. The poisoned flag keeps
		// a second tick loop from starting.
		if(poisonTimer * poisonDmg > damage.amount * damage.magnitude) 
			return;
		poisonDmg = damage.amount;
		poisonTimer = damage.magnitude;
		if(!poisoned)
			StartCoroutine(poisonTick());
	}

	IEnumerator poisonTick()
	{
		poisoned = true;
		spine.skeleton.SetColor(Color.green);
		while(true)
		{
			yield return new WaitForSeconds(0.5f);
			// Half of poisonDmg every 0.5 s, so poisonDmg is the damage per second. If this kills
			// the mob, deactivation ends the loop, and OnEnable clears the flags later.
			Hurt(new Damage(DamageType.basic, poisonDmg*0.5f));
			poisonTimer -= 0.5f;
			if(poisonTimer <= 0)
			{
				poisoned = false;
				spine.skeleton.SetColor(Color.white);
				yield break;
			}
		}
	}

	public float dropSpeed = 5;

	protected virtual void dismiss()
	{
		ObjectPool.instance.GetObj<GFX>("explode").Setup(Center);
		// One roll serves both the power-up test and the gem test. With a rate of 0.05 and no gem
		// bonus, 0.03 gives a power-up and a gem coin.
		float _rand = UnityEngine.Random.value;
		if(_rand < powerUpDropRate + Dragoon.powerUpDropUp)
		{
			// The int Range excludes 7, so one of powerUp1 to powerUp6.
			ObjectPool.instance.GetObj<Drop>("powerUp"+ UnityEngine.Random.Range(1, 7)).Setup(transform.position, UnityEngine.Random.Range(10f,20f));
		}
		else
		{
			if(Dragoon.dblAtkDropUp > 0 && UnityEngine.Random.value < Dragoon.dblAtkDropUp)
				ObjectPool.instance.GetObj<Drop>("powerUp1").Setup(transform.position, UnityEngine.Random.Range(10f,20f));
			if(Dragoon.magnetDropUp > 0 && UnityEngine.Random.value < Dragoon.magnetDropUp)
				ObjectPool.instance.GetObj<Drop>("powerUp2").Setup(transform.position, UnityEngine.Random.Range(10f,20f));
			if(Dragoon.chargeDropUp > 0 && UnityEngine.Random.value < Dragoon.chargeDropUp)
				ObjectPool.instance.GetObj<Drop>("powerUp3").Setup(transform.position, UnityEngine.Random.Range(10f,20f));
			if(Dragoon.shieldDropUp > 0 && UnityEngine.Random.value < Dragoon.shieldDropUp)
				ObjectPool.instance.GetObj<Drop>("powerUp4").Setup(transform.position, UnityEngine.Random.Range(10f,20f));
			if(Dragoon.wpnUpDropUp > 0 && UnityEngine.Random.value < Dragoon.wpnUpDropUp)
				ObjectPool.instance.GetObj<Drop>("powerUp5").Setup(transform.position, UnityEngine.Random.Range(10f,20f));
			if(Dragoon.petUpDropUp > 0 && UnityEngine.Random.value < Dragoon.petUpDropUp)
				ObjectPool.instance.GetObj<Drop>("powerUp6").Setup(transform.position, UnityEngine.Random.Range(10f,20f));
		}
		if(_rand < 0.075f+Dragoon.gemDropUp)
		{
			// The tier is drawn from 0 to maxHitpoint, so a mob with 20 hp can never drop coin4.
			float gemRand = UnityEngine.Random.Range(0, maxHitpoint);
			if(gemRand > 25)
				ObjectPool.instance.GetObj<Drop>("coin4").Setup(transform.position, UnityEngine.Random.Range(10f,20f));
			else if(gemRand > 10)
				ObjectPool.instance.GetObj<Drop>("coin3").Setup(transform.position, UnityEngine.Random.Range(10f,20f));
			else 
				ObjectPool.instance.GetObj<Drop>("coin2").Setup(transform.position, UnityEngine.Random.Range(10f,20f));
		}
		else
			ObjectPool.instance.GetObj<Drop>("coin1").Setup(transform.position, UnityEngine.Random.Range(10f,20f));

		// Lower kills score more: 100 at y ≤ -5.7, 60 at y ≤ 1, else 20.
		if(transform.position.y <= -5.7f)
			BattleController.EarnScore(100);
		else if(transform.position.y <= 1.0f)
			BattleController.EarnScore(60);
		else
			BattleController.EarnScore(20);

		gameObject.SetActive(false);
	}

	public virtual void Setup(string _skin, Vector3 position, float speed, float hp)
	{
		// A pooled mob already in play is not set up again.
		if(gameObject.activeSelf)
			return;

		hitpoint = hp;
		maxHitpoint = hp;
		dropSpeed = speed;
		transform.position = position;
		skin = _skin;
		spine.skeleton.SetSkin(skin);
		// The element comes from the skin's last character; other characters keep the previous
		// element.
		switch(_skin[_skin.Length-1])
		{
		case '1': element = DamageType.basic;break;
		case '2': element = DamageType.fire;break;
		case '3': element = DamageType.water;break;
		case '4': element = DamageType.wind;break;
		case '5': element = DamageType.wind;break;
		}

		// Activated last, so OnEnable registers the mob only after its fields are set.
		gameObject.SetActive(true);

	}
}
