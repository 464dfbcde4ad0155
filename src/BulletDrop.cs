/*
 * An enemy drop that falls under gravity starting from the velocity in path. Its x is clamped to
 * ±8.5, and it is disabled below y=-19. Like boss bullets, it is turned off by a battle Dismiss
 * and stopped by a shield, and on touching the protagonist it hurts them and disappears.
 */
using SimpleMath;
using DarkTonic.MasterAudio;
using UnityEngine;

public class BulletDrop : Drop
{
	private void OnEnable()
	{
		BattleController.instance.Dismiss += dismiss;
	}
	
	private void OnDisable()
	{
		BattleController.instance.Dismiss -= dismiss;
	}
	
	protected void dismiss()
	{
		if(!gameObject.activeSelf) return;
		gameObject.SetActive(false);
	}
	
	private void Update()
	{
		path -= Vector3.up * gravity * Time.deltaTime;
		transform.position += path * Time.deltaTime;
		if(transform.position.x>8.5f) transform.position = new Vector3(8.5f, transform.position.y, transform.position.z);
		else 
		if(transform.position.x<-8.5f) transform.position = new Vector3(-8.5f, transform.position.y, transform.position.z);
		
		if(transform.position.y<-19f)
		{
			gameObject.SetActive(false);
			return;
		}
		
		if(Dragoon.MagnetOn)
		{
			Vector3 direction = BattleController.instance.protagonist.Center - transform.position;
			direction.z=0;
			// While the magnet is on and the drop is within 7 units of the protagonist in x and y,
			// it moves toward them at 48 units per second, on top of its falling path.
			if(direction.sqrMagnitude <= 7f*7f) transform.position += direction.normalized * (48f * Time.deltaTime);
		}
		
		CheckPlayer();
	}
	
	protected override void CheckPlayer()
	{
		for(int i=0; i<BattleController.instance.ActiveShield.Count; i++)
		{
			// Each shield is tested as a point inside a circle whose radius is scaled by
			// localScale.x.
			if(CollisonCheck.CircleAndPoint(transform.position, transform.localScale.x * radius,
											BattleController.instance.ActiveShield[i].transform.position))
			{
				BattleController.instance.ActiveShield[i].gameObject.SetActive(false);
				gameObject.SetActive(false);
				return;
			}
		}
		
		if(CollisonCheck.CircleAndRect( transform.position, transform.localScale.x * radius,
										BattleController.instance.protagonist.Center,
										BattleController.instance.protagonist.Size))
		{
			// The protagonist is hurt with a default Damage value.
			BattleController.instance.protagonist.Hurt(default(Damage));
			gameObject.SetActive(false);
		}
	}
}
