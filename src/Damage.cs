/*
 * A value type that holds one hit's type, amount, and optional effect with its magnitude.
 */
using UnityEngine;

[System.Serializable]
public struct Damage{
	public DamageType type;
	public float amount;
	public DamageEffect effect;
	public float magnitude;
	
	public Damage(DamageType _type, float _amount){
		type = _type;
		amount = _amount;
		effect = DamageEffect.none;
		magnitude = 0;
	}
	
	public Damage(DamageType _type, float _amount, DamageEffect _effect, float _magnitude){
		type = _type;
		amount = _amount;
		effect = _effect;
		magnitude = _magnitude;
	}
	
	/// <summary>
	/// Only scales the amount; effect and magnitude stay as they are.
	/// </summary>
	public static Damage operator *(Damage dam, float multiply){
		dam.amount *= multiply;
		return dam;
	}
}
