/// <summary>
/// Plain data: rof, power and an attack mode.
/// </summary>
public class HatchlingStats {
	public float rof, power;
	public AttackMode attack;
}
