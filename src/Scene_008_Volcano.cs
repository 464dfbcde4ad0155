/*
 * Pulses the green and blue of two shared materials between 1 and 0.5, tinting them red, and so
 * every renderer using those materials.
 */
using UnityEngine;

public class Scene_008_Volcano : MonoBehaviour 
{

	public MeshRenderer ground;
	public SpriteRenderer spriteRender;
	private float color_gb;
	/// <summary>
	/// False while fading toward 0.5, true while rising back to 1.
	/// </summary>
	private bool isadd;
	public float ShineSpeed=1f;
	void Start () 
	{
		color_gb=1f;
	
	}
	

	void Update () 
	{
	
		if(isadd==false)
		{
			color_gb-=Time.deltaTime*ShineSpeed;
			if(color_gb<=0.5f)
			{
				color_gb=0.5f;
				isadd=true;
			}
		}
		else
		{
			color_gb+=Time.deltaTime*ShineSpeed;
			if(color_gb>=1f)
			{
				color_gb=1f;
				isadd=false;
			}
		}
		ground.sharedMaterial.color=new Color(1f,color_gb,color_gb,1f);
		spriteRender.sharedMaterial.color=new Color(1f,color_gb,color_gb,1f);
	}
}
