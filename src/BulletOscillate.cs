/*
 * A player bullet whose straight-line center moves like Bullet's. Its shown position is offset
 * sideways along world x by the curve, sampled at a phase that loops through 0..1 at
 * OscillateSpeed.
 */
using SimpleMath;
using DarkTonic.MasterAudio;
using UnityEngine;

public class BulletOscillate : Bullet
{
	public AnimationCurve curve;
	public float OscillateSpeed;
	public float OscillateMagnitude;
	
	private Vector3 straightPath;
	private Vector3 up;
	private float phase;
	
	protected override void OnEnable()
	{
		life = lifeTime;
		straightPath = transform.position;
		phase = 0f;
	}
	
	protected override void Update()
	{
		straightPath += transform.up * (speed * Time.deltaTime) * (Dragoon.DoubleAtkOn ? 2f:1f);
		phase += Time.deltaTime * OscillateSpeed * (Dragoon.DoubleAtkOn ? 2f:1f);
		// Subtracting 1 wraps the phase for any frame that adds less than 1; for example, 1.05
		// becomes 0.05.
		if(phase>1) phase-=1;
		// The offset is along world right, not the bullet's own right, so the bullet's rotation
		// does not change the swing direction.
		transform.position = straightPath + Vector3.right*curve.Evaluate(phase)*OscillateMagnitude;
		
		life -= Time.deltaTime * (Dragoon.DoubleAtkOn ? 2f:1f);
		if(life <= 0f)
		{
			gameObject.SetActive(false);
			return;
		}
		
		attack();
	}
	
	public override void Setup(Transform source, float up, float right, float angle, float damageScale)
	{
		transform.position = source.position + source.up * up + source.right * right;
		transform.eulerAngles = new Vector3(0f, 0f, angle);
		// Bullets fired to the right of the source get a negative magnitude and the rest a
		// positive one, mirroring the swing; the sign is set again on every Setup.
		if(right>0)
		{
			if(OscillateMagnitude>0) OscillateMagnitude = -OscillateMagnitude;
		}
		else
		if(OscillateMagnitude<0) OscillateMagnitude = -OscillateMagnitude;
		
		actualDamage = damage * damageScale;
		gameObject.SetActive(true);
	}
}
