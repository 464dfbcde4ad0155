using UnityEngine;

/// <summary>
/// A pooled visual effect: Setup shows it at a position and it turns itself off after lifeTime seconds.
/// </summary>
public class GFX : MonoBehaviour {
	public float lifeTime = 1f;
	float life;

	public void Setup(Vector3 position) {
		transform.position = position;
		life = lifeTime;
		gameObject.SetActive(true);
	}

	void Update() {
		life -= Time.deltaTime;
		if(life <= 0f)
			gameObject.SetActive(false);
	}
}
