/*
 * Forwards a released tap on an activated portrait, with its own charIdx, to the guild when
 * Guild.Ready, otherwise to the register carousel.
 */
using UnityEngine;

public class StartPortrait : MBehaviour {
	public SpriteRenderer character;
	public SpriteRenderer rune;
	public int charIdx = 0;
	public bool activated = false;
	void OnPress(bool pressed){
		if (pressed || !activated)
			return;
		if (Guild.Ready) {
			Guild.instance.Select(charIdx);
		} else {
			DragoonRegister.instance.Select(charIdx);
		}
	}
}
