/*
 * Gives a pet companion that fires pooled bullets or hits mobs directly, using the attack mode and
 * bonuses from its stats. The launchAttack coroutine starts in OnEnable and loops forever. It
 * holds fire while inTown is set and otherwise waits out reloadTime between volleys. GoToTown sets
 * inTown before activating the object, then flies the pet in. AttachToDragoon fills the stats
 * through SetupStats and then parents the pet to the protagonist, and AttachSequence clears
 * inTown, which starts firing. stats must therefore be set before inTown is cleared. Exit sets
 * inTown again and drops the pet away.
 */
using UnityEngine;
using System.Collections;

public class Hatchling : Actor
{
	public SkeletonAnimator spine;
	/// <summary>
	/// Drives the "town" bool and the weight of layer 1.
	/// </summary>
	public Animator anim;
	/// <summary>
	/// While true, the attack loop keeps pushing reloadTimer forward, so the first volley comes one
	/// reloadTime after this clears.
	/// </summary>
	bool inTown;
	[HideInInspector]
	public float giftChance;
	/// <summary>
	/// Set by AttachSequence so that a flyingInTown still running does not switch to the town
	/// animation.
	/// </summary>
	bool launched;
	/// <summary>
	/// Absolute Time.time at which the next volley may fire.
	/// </summary>
	float reloadTimer;
	float critChance;
	float burstChance;
	float poisonBonusTime;
	/// <summary>
	/// Follow-up volleys for pet1 and pet1x2. SetupStats sets it to level / 5 for type id 6, so
	/// level 12 gives 2.
	/// </summary>
	int extraShot;
	/// <summary>
	/// Seconds between volleys. SetupStats replaces it with stats.rof, and FireUp divides it.
	/// </summary>
	float reloadTime = 0.5f;
	HatchlingStats stats;
	string skinName = "1";

	/// <summary>
	/// Damage multiplier: 2 with probability critChance, else 1. Each read rolls again, so every
	/// bullet of a burst crits on its own. With critChance 0.1, a roll of 0.07 gives 2.
	/// </summary>
	float crit
	{
		get
		{
			if(critChance == 0)
				return 1f;
			else
				return Random.value < critChance ? 2f : 1f;
		}
	}

	/// <summary>
	/// Deactivating the object stops its coroutines, so each enable runs exactly one fresh loop.
	/// </summary>
	void OnEnable()
	{
		StartCoroutine(launchAttack());
	}

	IEnumerator launchAttack()
	{
		while(true)
		{
			// In town, the deadline is reset every frame so no shot can fire.
			while(inTown)
			{
				reloadTimer = Time.time + reloadTime;
				yield return 0;
			}
			while(reloadTimer > Time.time)
				yield return 0;
			
			// The deadline is measured from the start of the volley. Waits inside a case count
			// against it: with reloadTime 0.5, a pet1 volley with 3 extra shots takes 0.6 s, so
			// the next volley fires at once.
			reloadTimer = Time.time + reloadTime;
			switch(stats.attack)
			{
			case AttackMode.fire1:
				// A burstChance of 0 skips the roll. At 0.12, about 12% of volleys become a
				// five-bullet fan instead of one shot.
				if(burstChance > 0 && Random.value < burstChance)
				{
					ObjectPool.instance.GetObj<Bullet>("fire1").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("fire1").Setup(transform,1.1f,0.3f,-3,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("fire1").Setup(transform,1.1f,-0.3f,3,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("fire1").Setup(transform,0.85f,0.6f,-5,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("fire1").Setup(transform,0.85f,-0.6f,5,stats.power * Dragoon.PetPower * crit);
				}
				else
					ObjectPool.instance.GetObj<Bullet>("fire1").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
				break;
			// Same burst fan as fire1; otherwise two bullets side by side at offsets -0.2 and 0.2.
			case AttackMode.fire1x2:
				if(burstChance > 0 && Random.value < burstChance)
				{
					ObjectPool.instance.GetObj<Bullet>("fire1").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("fire1").Setup(transform,1.1f,0.3f,-3,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("fire1").Setup(transform,1.1f,-0.3f,3,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("fire1").Setup(transform,0.85f,0.6f,-5,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("fire1").Setup(transform,0.85f,-0.6f,5,stats.power * Dragoon.PetPower * crit);
				}
				else
				{
					ObjectPool.instance.GetObj<Bullet>("fire1").Setup(transform,1.3f,-0.2f,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("fire1").Setup(transform,1.3f,0.2f,0,stats.power * Dragoon.PetPower * crit);
				}
				break;
			case AttackMode.fire2:
				ObjectPool.instance.GetObj<Bullet>("fire2").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
				break;
			case AttackMode.water1:
				// The water fan passes 0 as the fourth argument for every bullet, unlike the fire
				// and wind fans.
				if(burstChance > 0 && Random.value < burstChance)
				{
					ObjectPool.instance.GetObj<Bullet>("water1").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("water1").Setup(transform,1.1f,0.3f,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("water1").Setup(transform,1.1f,-0.3f,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("water1").Setup(transform,0.85f,0.6f,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("water1").Setup(transform,0.85f,-0.6f,0,stats.power * Dragoon.PetPower * crit);
				}
				else
					ObjectPool.instance.GetObj<Bullet>("water1").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
				break;
			case AttackMode.water1x2:
				if(burstChance > 0 && Random.value < burstChance)
				{
					ObjectPool.instance.GetObj<Bullet>("water1").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("water1").Setup(transform,1.1f,0.3f,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("water1").Setup(transform,1.1f,-0.3f,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("water1").Setup(transform,0.85f,0.6f,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("water1").Setup(transform,0.85f,-0.6f,0,stats.power * Dragoon.PetPower * crit);
				}
				else
				{
					ObjectPool.instance.GetObj<Bullet>("water1").Setup(transform,1.3f,-0.2f,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("water1").Setup(transform,1.3f,0.2f,0,stats.power * Dragoon.PetPower * crit);
				}
				break;
			case AttackMode.water2:
				ObjectPool.instance.GetObj<Bullet>("water2").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
				break;
			case AttackMode.wind1:
				if(burstChance > 0 && Random.value < burstChance)
				{
					ObjectPool.instance.GetObj<Bullet>("wind1").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("wind1").Setup(transform,1.1f,0.3f,-3.5f,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("wind1").Setup(transform,1.1f,-0.3f,3.5f,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("wind1").Setup(transform,0.85f,0.6f,-5.8f,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("wind1").Setup(transform,0.85f,-0.6f,5.8f,stats.power * Dragoon.PetPower * crit);
				}
				else
					ObjectPool.instance.GetObj<Bullet>("wind1").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
				break;
			case AttackMode.wind1x2:
				if(burstChance > 0 && Random.value < burstChance)
				{
					ObjectPool.instance.GetObj<Bullet>("wind1").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("wind1").Setup(transform,1.1f,0.3f,-3.5f,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("wind1").Setup(transform,1.1f,-0.3f,3.5f,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("wind1").Setup(transform,0.85f,0.6f,-5.8f,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("wind1").Setup(transform,0.85f,-0.6f,5.8f,stats.power * Dragoon.PetPower * crit);
				}
				else
				{
					ObjectPool.instance.GetObj<Bullet>("wind1").Setup(transform,1.3f,-0.2f,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("wind1").Setup(transform,1.3f,0.2f,0,stats.power * Dragoon.PetPower * crit);
				}
				break;
			case AttackMode.wind2:
				ObjectPool.instance.GetObj<Bullet>("wind2").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
				break;
			case AttackMode.pet1:
				ObjectPool.instance.GetObj<Bullet>("petBullet").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
				// Each extra shot follows 0.2 s after the previous one, and each gets its own crit
				// roll.
				for(int i = 0; i < extraShot; i++)
				{
					yield return new WaitForSeconds(0.2f);
					ObjectPool.instance.GetObj<Bullet>("petBullet").Setup(transform,1.3f,0,0,stats.power * Dragoon.PetPower * crit);
				}
				break;
			case AttackMode.pet1x2:
				ObjectPool.instance.GetObj<Bullet>("petBullet").Setup(transform,1.3f,-0.2f,0,stats.power * Dragoon.PetPower * crit);
				ObjectPool.instance.GetObj<Bullet>("petBullet").Setup(transform,1.3f,0.2f,0,stats.power * Dragoon.PetPower * crit);
				for(int i = 0; i < extraShot; i++)
				{
					yield return new WaitForSeconds(0.2f);
					ObjectPool.instance.GetObj<Bullet>("petBullet").Setup(transform,1.3f,-0.2f,0,stats.power * Dragoon.PetPower * crit);
					ObjectPool.instance.GetObj<Bullet>("petBullet").Setup(transform,1.3f,0.2f,0,stats.power * Dragoon.PetPower * crit);
				}
				break;
			// Three bullets with fourth arguments 0, -14 and 14. The damage here has no crit
			// multiplier.
			case AttackMode.pet1x3:
				ObjectPool.instance.GetObj<Bullet>("petBullet").Setup(transform,1.3f,0,0, stats.power*Dragoon.PetPower);
				ObjectPool.instance.GetObj<Bullet>("petBullet").Setup(transform,1.3f,0,-14,stats.power*Dragoon.PetPower);
				ObjectPool.instance.GetObj<Bullet>("petBullet").Setup(transform,1.3f,0,14, stats.power*Dragoon.PetPower);
				break;
			case AttackMode.pet3:
				// Six times the power with the instakill effect. Mob.Hurt zeroes hitpoints when
				// critChance is at least a random roll, so critChance works as the kill chance.
				ObjectPool.instance.GetObj<Bullet>("petBulletL").Setup(transform,1.3f,0,0, new Damage(DamageType.basic, 6*stats.power*Dragoon.PetPower, DamageEffect.instakill, critChance));
				break;
			case AttackMode.petb:
				// A burst adds a second bullet on top of the normal one.
				if(burstChance > 0 && Random.value < burstChance)
				{
					ObjectPool.instance.GetObj<Bullet>("petBulletB").Setup(transform,1.3f,0,0,stats.power*Dragoon.PetPower);
				}
				ObjectPool.instance.GetObj<Bullet>("petBulletB").Setup(transform,1.3f,0,0,stats.power*Dragoon.PetPower);
				break;
			case AttackMode.pet2t:
				// Fires nothing when ClosestMob finds no mob.
				Mob closest = ClosestMob;
				if(closest != null)
				{
					// direction points from the mob to the firing point. Vector2.Angle is unsigned
					// (0–180), so it is negated when direction.x > 0, and +180 turns it to face
					// the mob. A mob straight below gives direction (0, +d), angle 0, and a shot
					// at 180.
					Vector3 direction = transform.position + Vector3.up*1.3f - closest.Center;
					float angle = Vector2.Angle(Vector2.up,new Vector2(direction.x, direction.y));
					if(direction.x > 0)
						angle = -angle;
					ObjectPool.instance.GetObj<Bullet>("petBulletM").Setup(transform,1.3f,0, angle+180,stats.power*Dragoon.PetPower);
				}
				break;
			case AttackMode.petp1:
				// The poison duration is 4 + poisonBonusTime seconds. Type id 0 at level 4 gives a
				// bonus of 1, so 5 s; Mob.TakePoison reads this as the timer.
				ObjectPool.instance.GetObj<Bullet>("petBulletP").Setup(transform,1.3f,0,0, new Damage(DamageType.basic, 2*stats.power*Dragoon.PetPower, DamageEffect.poison, 4+poisonBonusTime));
				break;
			case AttackMode.petp2:
				ObjectPool.instance.GetObj<Bullet>("petBulletP").Setup(transform,1.3f,0,0, new Damage(DamageType.basic, 5*stats.power*Dragoon.PetPower, DamageEffect.poison, 7+poisonBonusTime));
				break;
			case AttackMode.shock:
				ObjectPool.instance.GetObj<GFX>("petLightning").Setup(transform.position);
				// Hits every active mob within 1.4 units of this x and between y -11 and 9.5, for
				// 20 times the power without crit.
				for(int i = 0; i < BattleController.instance.ActiveMob.Count; i++)
				{
					if(BattleController.instance.ActiveMob[i].transform.position.y > -11 && 
						BattleController.instance.ActiveMob[i].transform.position.y < 9.5f && 
						BattleController.instance.ActiveMob[i].transform.position.x > transform.position.x - 1.4f && 
						BattleController.instance.ActiveMob[i].transform.position.x < transform.position.x + 1.4f)
					{
						BattleController.instance.ActiveMob[i].Hurt(new Damage(DamageType.basic, 20*stats.power*Dragoon.PetPower));
					}
				}
				// A burst strikes the same column again 1.05 s later.
				if(burstChance > 0 && Random.value < burstChance)
				{
					yield return new WaitForSeconds(1.05f);
					ObjectPool.instance.GetObj<GFX>("petLightning").Setup(transform.position);
					for(int i = 0; i < BattleController.instance.ActiveMob.Count; i++)
					{
						if(BattleController.instance.ActiveMob[i].transform.position.y > -11 && 
							BattleController.instance.ActiveMob[i].transform.position.y < 9.5f && 
							BattleController.instance.ActiveMob[i].transform.position.x > transform.position.x - 1.4f && 
							BattleController.instance.ActiveMob[i].transform.position.x < transform.position.x + 1.4f)
						{
							BattleController.instance.ActiveMob[i].Hurt(new Damage(DamageType.basic, 20*stats.power*Dragoon.PetPower));
						}
					}
				}
				break;

			// Leaves the parent, rises 14 units while hitting mobs each frame, then eases back to
			// its slot.
			case AttackMode.charge:
				Transform parent = transform.parent;
				// With no parent there is nothing to return to. continue restarts the outer loop,
				// which waits another reload.
				if(transform.parent == null)
					continue;

				GFX gfx = ObjectPool.instance.GetObj<GFX>("chargeAtk");
				gfx.Setup(transform.position);
				// Parented so the effect rises with the pet.
				gfx.transform.parent = transform;

				// World-space offset from the parent, scaled by the parent's x scale, used to find
				// the return point.
				Vector3 orig = transform.localPosition * parent.localScale.x;

				// Detached so the rise is not carried along by the parent's movement.
				transform.parent = null;

				Vector3 start = transform.position;
				Vector3 end = start + Vector3.up * 14f;
				float timer = 0;
				while(timer < 1f)
				{
					// Speed 3, so the rise lasts about a third of a second.
					timer += Time.deltaTime * 3f;
					transform.position = Vector3.Lerp(start, end, timer);
					ChargeAtk();
					yield return 0;
				}

				timer = 0f;
				gfx.transform.parent = null;
				while(timer < 1f)
				{
					// timer only bounds the phase to about 3 s. Each frame the Lerp closes
					// deltaTime*2.5 of the remaining gap, an ease-out, and the pet is parented
					// again after half the time.
					timer += Time.deltaTime * 0.33f;
					transform.position = Vector3.Lerp(transform.position, parent.position + orig, Time.deltaTime*2.5f);
					if(timer > 0.5f) transform.parent = parent;
					yield return 0;
				}

				// The ease-out never quite arrives, so the position is snapped exactly.
				transform.position = parent.position + orig;

				break;
			
			default:
				// Modes without a case only log and fire nothing.
				Debug.Log(stats.attack);
				break;
			}
		}
	}

	/// <summary>
	/// Runs every frame of the charge rise. The charge effect with magnitude 0.2 + critChance is
	/// also a kill chance in Mob.Hurt: critChance 0.1 gives 30%.
	/// </summary>
	void ChargeAtk()
	{
		for(int i = 0; i < BattleController.instance.ActiveMob.Count; i++)
		{
			if(Collide(BattleController.instance.ActiveMob[i]))
			{
				BattleController.instance.ActiveMob[i].Hurt(
					new Damage(DamageType.basic, 10f*stats.power*Dragoon.PetPower*crit,DamageEffect.charge, 0.2f+critChance));
			}
		}
	}

	/// <summary>
	/// Compares squared distances to avoid square roots. The bound 65536 ignores mobs 256 or more
	/// units away, and mobs with a center below y -10 are skipped.
	/// </summary>
	Mob ClosestMob
	{
		get
		{
			float sqrDistance;
			float closestSqrDistance = 65536;
			Mob closest = null;
			for(int i = 0; i < BattleController.instance.ActiveMob.Count; i ++)
			{
				if(BattleController.instance.ActiveMob[i].Center.y < -10)
					continue;
				sqrDistance = (Center - BattleController.instance.ActiveMob[i].Center).sqrMagnitude;
				if(sqrDistance < closestSqrDistance)
				{
					closestSqrDistance = sqrDistance;
					closest = BattleController.instance.ActiveMob[i];
				}
			}
			return closest;
		}
	}

	/// <summary>
	/// Parses the two characters at index 1 and 2 of type as an int, so "a07" gives 7. Ids outside
	/// the table keep the current skinName. The skin is applied now only when active; otherwise
	/// flyingInTown applies it.
	/// </summary>
	public void SetSkin(string type)
	{
		int id = int.Parse(type.Substring(1,2));
		switch(id)
		{
		case 0: skinName = "5";break;
		
		case 1: skinName = "2";break;
		
		case 2: skinName = "4";break;
		
		case 3: skinName = "3";break;
		
		case 4: skinName = "2";break;
		
		case 5: skinName = "1";break;
		
		case 6: skinName = "4";break;
		
		case 7: skinName = "5";break;
		
		case 8: skinName = "5";break;
		
		case 9: skinName = "2";break;
		
		case 10: skinName = "1";break;
		
		case 11: skinName = "3";break;
		
		case 12: skinName = "5";break;
		
		case 13: skinName = "4";break;
		
		case 14: skinName = "2";break;
		
		}
		if(gameObject.activeSelf)
			spine.skeleton.SetSkin(skinName);
	}

	public void GoToTown(Vector3 start, Vector3 end)
	{
		// Set before SetActive, so the loop started by OnEnable holds fire from its first frame.
		inTown = true;
		launched = false;
		gameObject.SetActive(true);
		StartCoroutine(flyingInTown(start, end, 0.6f));
	}

	/// <summary>
	/// Two legs, each lasting 1/_speed seconds (about 1.67 s at 0.6): first to 1.3 units above end,
	/// then down onto end. The skin is set one frame after the animator reset.
	/// </summary>
	IEnumerator flyingInTown(Vector3 start, Vector3 end, float _speed)
	{
		float timer = 0;
		anim.SetBool("town", false);
		anim.SetLayerWeight(1, 0);

		yield return 0;

		spine.skeleton.SetSkin(skinName);
		while(timer < 1f)
		{
			timer += Time.deltaTime * _speed;
			transform.position = Vector3.Lerp(start, end + Vector3.up*1.3f, timer);
			yield return 0;
		}
		timer = 0f;
		while(timer < 1f)
		{
			timer += Time.deltaTime * _speed;
			transform.position = Vector3.Lerp(end + Vector3.up*1.3f, end, timer);
			yield return 0;
		}
		yield return new WaitForSeconds(0.5f);
		if(!launched)
			anim.SetBool("town", true);
	}

	public void AttachToDragoon(Vector3 offset)
	{
		// A negative x offset selects the left pet's save data, and any other offset the right
		// one.
		if(offset.x < 0)
			SetupStats(DragoonSave.leftPet);
		else
			SetupStats(DragoonSave.rightPet);
		StartCoroutine(AttachSequence(offset));
	}

	void SetupStats(ZallaDexLogin.Pet pet)
	{
		// Every bonus is reset first, so calling this again does not stack bonuses from an earlier
		// pet.
		stats = DragoonConfig.instance.Hatchling(pet.type);
		reloadTime = stats.rof;
		float powerBonus = 0.05f;
		critChance = 0;
		burstChance = 0;
		poisonBonusTime = 0;
		extraShot = 0;
		giftChance = 0;
		// Uses the same two-character id parse as SetSkin.
		int typeid = int.Parse(pet.type.Substring(1,2));
		switch(typeid)
		{
		case 0:
			poisonBonusTime = 0.25f * pet.level;
			break;
		case 1:
			// The chance grows 0.01 per level: level 10 gives 0.15.
			critChance = 0.05f + 0.01f*pet.level;
			break;
		case 2:
			giftChance = 0.1f + 0.02f*pet.level;
			break;
		case 3:
			critChance = 0.05f+ 0.01f*pet.level;
			break;
		case 4:
			critChance = 0.05f + 0.01f*pet.level;
			break;
		case 5:
			critChance = 0.05f + 0.01f*pet.level;
			break;
		case 6:
			// A static value, so it changes every Drop, not just this pet's.
			Drop.gravityMultiplier = 0.75f;
			powerBonus = 0.1f;
			extraShot = pet.level / 5;
			break;
		case 7:
			powerBonus = 0.1f;
			break;
		case 8:
			critChance = 0.05f + 0.01f*pet.level;
			break;
		case 9:
			burstChance = 0.05f + 0.01f*pet.level;
			break;
		case 10:
			burstChance = 0.05f + 0.01f*pet.level;
			break;
		case 11:
			burstChance = 0.05f + 0.01f*pet.level;
			break;
		case 12:
			burstChance = 0.05f + 0.01f*pet.level;
			break;
		case 13:
			burstChance = 0.05f + 0.01f*pet.level;
			break;
		case 14:
			// Level 20 divides the reload by 1.2, so 0.6 s becomes 0.5 s.
			reloadTime /= 1f + 0.01f*pet.level;
			break;
		}

		// The default bonus is 0.05 per level, so level 10 multiplies power by 1.5. Type ids 6 and
		// 7 use 0.1, giving ×2.
		stats.power *= 1 + powerBonus*pet.level;
	}

	/// <summary>
	/// Divides the current reloadTime, so repeated calls compound: 0.5 with a bonus of 0.25 becomes
	/// 0.4. SetupStats resets it to stats.rof.
	/// </summary>
	public void FireUp(float bonus)
	{
		reloadTime /= 1 + bonus;
	}

	/// <summary>
	/// Moves in local space under the protagonist over about 4 s. It then waits 0.5 s before
	/// clearing inTown, which lets the attack loop fire.
	/// </summary>
	IEnumerator AttachSequence(Vector3 offset)
	{
		anim.SetBool("town", false);
		launched = true;
		transform.parent = DragoonTown.Protagonist.transform;
		Vector3 start = transform.localPosition;
		float timer = 0;
		while(timer < 1f)
		{
			timer += Time.deltaTime * 0.25f;
			transform.localPosition = Vector3.Lerp(start, offset, timer);
			yield return 0;
		}
		yield return new WaitForSeconds(0.5f);
		inTown = false;
	}

	public void Exit()
	{
		// Coroutines cannot start on an inactive object, so an inactive pet is left as it is.
		if(gameObject.activeSelf)
			StartCoroutine(ExitSequence());
	}

	/// <summary>
	/// inTown stops firing at once. The pet then sinks 5 units in world space over 1 s and stays
	/// active.
	/// </summary>
	IEnumerator ExitSequence()
	{
		inTown = true;
		transform.parent = null;
		Vector3 start = transform.position;
		Vector3 end = start - Vector3.up * 5f;
		float timer = 0;
		while(timer < 1f)
		{
			timer += Time.deltaTime * 1f;
			transform.position = Vector3.Lerp(start, end, timer);
			yield return 0;
		}
	}


}
