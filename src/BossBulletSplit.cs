/*
 * When disabled for any reason, spawns an explosion effect and a blast sound at its position.
 * While a boss fight is running, it also scatters splitCount pooled drops, each with a random
 * speed between minSpeed and maxSpeed.
 */
using SimpleMath;
using DarkTonic.MasterAudio;
using UnityEngine;

public class BossBulletSplit : BossBullet
{
	public string explode;
	public string splitDrop;
	public float minSpeed;
	public float maxSpeed;

	public int splitCount;
	
	protected override void OnDisable()
	{
		// Repeats the base unsubscription, because this override does not call base.OnDisable.
		BattleController.instance.Dismiss -= dismiss;
		ObjectPool.instance.GetObj<GFX>(explode).Setup(transform.position);
		MasterAudio.PlaySound3DAtVector3AndForget("Blast", transform.position);
		
		if(BattleController.instance.Bossing)
		{
			for(int i=0; i< splitCount; i++)
			{
				ObjectPool.instance.GetObj<Drop>(splitDrop).Setup(transform.position, UnityEngine.Random.Range(minSpeed, maxSpeed));
			}
		}
	}
}
