/*
 * Rename dialog that starts with the saved player name and asks for confirmation before sending
 * the new nickname. On success it stores the name the server returns and saves it.
 */
using UnityEngine;

public class RenamePanel : MonoBehaviour {
	public UIInput nameInput;

	void OnEnable()
	{
		nameInput.value = DragoonSave.instance.playerName;
	}

	public void Rename()
	{
		ConfirmationWindow.Create(TextLocalization.Language.text("confirmNick"), OnConfirm);
	}
	
	void OnConfirm(bool confirm)
	{
		// Cancelling closes the dialog without sending a request.
		if(confirm)
		{
			Loading.Show();
			ZallaDexLogin.PlayerProfile.changeNick(nameInput.value, OnNickChange);
		}
		else
			gameObject.SetActive(false);
	}
	
	void OnNickChange(string error, string message)
	{
		Loading.Hide();
		if(error == null)
		{
			DragoonSave.instance.playerName = message;
			DragoonSave.save();
		}
		// The dialog closes whether or not the change succeeded.
		gameObject.SetActive(false);
	}
}
