/*
 * Shows a scrolling window of trophies through seven reusable rows, starting at index start. When
 * the scroll passes a threshold, the window shifts by one trophy and the content moves by one row
 * height, so the view appears continuous.
 */
using UnityEngine;

using ZallaDexLogin;

public class TrophyPanel : MonoBehaviour {
	public UIPanel myPanel;
	public Transform panelTrans;
	
	public TrophyButt[] buttons = new TrophyButt[7];
	int start = 0;
	public static bool alerted;
	
	void Start(){
		for(int i = 0; i < buttons.Length; i++){
			// Each row i shows trophy start+i, so PlayerProfile.Trophy must hold at least as many
			// entries as there are buttons.
			buttons[i].Setup(start+i);
		}
	}
	
	void OnDisable(){
		UITooltip.Hide();
	}
	
	void Update(){
		// At y 235 with start 0, flipDown sets start to 1 and y to 113.
		if(panelTrans.localPosition.y > 230){
			flipDown();
		}else if(panelTrans.localPosition.y < 71 && start > 0){
			flipUp();
		}
	}
	
	void flipDown(){
		// Stops once the last of the seven rows shows the last trophy.
		if(start+7 >= PlayerProfile.Trophy.Length)
			return;
		start++;
		Start();
		// 74+48 = 122 is one row step. The clip offset moves by the same amount, so the visible
		// content stays in place.
		panelTrans.localPosition -= new Vector3(0, 74+48, 0);
		myPanel.clipOffset += new Vector2(0,122);
	}
	
	void flipUp(){
		start--;
		Start();
		panelTrans.localPosition +=  new Vector3(0, 74+48, 0);
		myPanel.clipOffset -= new Vector2(0,122);
	}
}
