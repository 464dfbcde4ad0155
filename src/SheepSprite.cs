/*
 * Shows one sheep prefab as a child of this object and tints all of its sprite renderers.
 * TurnBlack and TurnWhite set the tint that Toggle later shows or hides, and FadeIn runs a reveal
 * from black to white. Update drives the short alpha tween that Toggle starts, and a galleryTimer
 * of 1 or more means no tween is running.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class SheepSprite : MonoBehaviour
{
	GameObject mySheep;
	SpriteRenderer[] sprites;

	public float scale = 0.18f;

	Color currentColor = Color.white;
	Color begin, end;
	float galleryTimer = 1f;
	bool autoDestroy;

	/// <summary>
	/// Any previous sheep is destroyed first. The prefab is loaded by name from Resources under
	/// SheepSprite and scaled by scale, so the default of 0.18 turns a unit-scale prefab into 0.18.
	/// When hideDestroy is true, disabling this object destroys the sheep.
	/// </summary>
	public void Show (string sheep, bool hideDestroy = true)
	{
		if (mySheep != null) {
			Destroy (mySheep);
			galleryTimer = 1f;
			sprites = new SpriteRenderer[0];
		}

		mySheep = (GameObject)Instantiate (Resources.Load ("SheepSprite/" + sheep));

		Transform trans = mySheep.transform;
		trans.parent = transform;
		trans.localPosition = Vector3.zero;
		trans.localScale = trans.localScale * scale;

		sprites = mySheep.GetComponentsInChildren<SpriteRenderer> (true);
		autoDestroy = hideDestroy;
	}

	public void TurnBlack ()
	{
		Animator anim = mySheep.GetComponentInChildren<Animator> ();
		if (anim != null) {
			anim.speed = 0;
		}

		for (int i = 0; i < sprites.Length; i++) {
			sprites [i].color = Color.black;
		}

		currentColor = Color.black;
	}

	/// <summary>
	/// This only sets the tint for the next Toggle; the sprites keep their current color until
	/// then.
	/// </summary>
	public void TurnWhite ()
	{
		currentColor = Color.white;
	}

	public void FadeIn ()
	{
		if (mySheep == null) {
			return;
		}
		StartCoroutine (FadeAnimation ());
	}

	void Update ()
	{
		if (galleryTimer >= 1f) {
			return;
		}
		// At 3.2 per second the fade takes about 0.31 s. Color.Lerp clamps its parameter, so a
		// timer past 1 lands exactly on end.
		galleryTimer += Time.deltaTime * 3.2f;
		for (int i = 0; i < sprites.Length; i++) {
			sprites [i].color = Color.Lerp (begin, end, galleryTimer);
		}
	}

	IEnumerator FadeAnimation ()
	{
		Animator anim = GetComponentInChildren<Animator> ();
		if (anim != null) {
			anim.speed = 0;
		}
		for (int i = 0; i < sprites.Length; i++) {
			sprites [i].color = Color.black;
		}
		yield return null;

		float timer = 0;
		// At 1.2 per second the fade from black to white takes about 0.83 s, and only then does
		// the animator resume.
		while (timer < 1f) {
			timer += Time.deltaTime * 1.2f;
			for (int i = 0; i < sprites.Length; i++) {
				sprites [i].color = Color.Lerp (Color.black, Color.white, timer);
			}
			yield return null;
		}
		if (anim != null) {
			anim.speed = 1f;
		}
	}

	public void Toggle (bool show, bool immediate = false)
	{
		if (mySheep == null) {
			return;
		}

		if (immediate) {
			Color color = currentColor;
			if (!show) {
				color.a = 0f;
			}
			for (int i = 0; i < sprites.Length; i++) {
				sprites [i].color = color;
			}
		} else {
			begin = currentColor;
			end = currentColor;
			if (show) {
				begin.a = 0f;
			} else {
				end.a = 0f;
			}
			galleryTimer = 0f;
		}
	}

	public void Hide ()
	{
		if (mySheep != null) {
			Destroy (mySheep);
			galleryTimer = 1f;
			sprites = new SpriteRenderer[0];
		}
	}

	void OnDisable ()
	{
		if (autoDestroy) {
			Hide ();
		}
	}
}
