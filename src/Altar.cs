/*
 * Lets the player choose one of their eligible sheep and give it up at the current building in
 * exchange for an item. OnEnable rebuilds the candidate list from the saved sheep, RefreshRam
 * shows the selected one, and ChangeRam cycles through the list. Collect asks for confirmation
 * first. ConfirmSac then sends a destroy query, and OnSacrifice marks the sheep, shows the item it
 * returned and reruns OnEnable so the list no longer includes it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;
using ZallaDexLogin;

public class Altar : MonoBehaviour
{
    public static Altar instance;

    public UILabel noRam;
    public UILabel ramName, ramBreed;
    public UISprite[] ramStars = new UISprite[5];
    public GameObject maleSwitcher, observePanel;

    List<Sheep> breedableRam;
    /// <summary>
    /// Index into breedableRam of the sheep on screen; -1 means there is no candidate, and Collect
    /// and ChangeRam then do nothing.
    /// </summary>
    int ramIdx;
    int ramRank;

    void Awake() {
        instance = this;
    }

    void OnEnable() {
        ramIdx = -1;
        breedableRam = new List<Sheep>();

        for(int i = 0; i < SaveData.instance.Sheeps.Count; i++) {
            // Only status 1 and status 2 qualify, and OnSacrifice sets status 4, so a sheep that
            // has been given up drops out on the next rebuild.
            if(SaveData.instance.Sheeps[i].status == 1 || SaveData.instance.Sheeps[i].status == 2)
                breedableRam.Add(SaveData.instance.Sheeps[i]);
        }
        if(breedableRam.Count < 1) {
            ramName.gameObject.SetActive(false);
            noRam.enabled = true;
        }
        else {
            ramIdx = 0;
            RefreshRam();
        }

        // The switcher only appears when there is more than one candidate to cycle through.
        maleSwitcher.SetActive(breedableRam.Count > 1);
    }

    void RefreshRam() {
        ramName.gameObject.SetActive(true);
        noRam.enabled = false;
        ramName.text = "[000000]" + breedableRam[ramIdx].sheepName;
        if(breedableRam[ramIdx].status == 2) {
            // A status 2 sheep gets its breed text combined with the "old" key instead of the
            // breed text alone.
            ramBreed.text = TextLocalization.Language.text(new string[]{breedableRam[ramIdx].breedName, "old"});
        }
        else {
            ramBreed.text = TextLocalization.Language.text(breedableRam[ramIdx].breedName);
        }

        int starCount = ShephardConfig.SheepCfg[breedableRam[ramIdx].breedName]["star"].AsInt;
        ramRank = ShephardConfig.SheepCfg[breedableRam[ramIdx].breedName]["rank"].AsInt;
        // Turns on the first starCount of the five star sprites; for example, starCount 3 shows
        // stars 0 to 2 and hides stars 3 and 4.
        for(int i = 0; i < 5; i++) {
            ramStars[i].enabled = starCount > i;
        }
    }

    public void Collect() {
        if(ramIdx < 0) return;

        ConfirmationWindow.Create(TextLocalization.Language.text("confirmSac"), ConfirmSac);
    }

    /// <summary>
    /// Sends the query only when the player confirmed.
    /// </summary>
    void ConfirmSac(bool result){
        if(!result) return;
        Loading.Show();
        PlayerProfile.breedQuery(new BuildQuery(BuildAction.destroy, BuildController.LastBuilding.id, breedableRam[ramIdx].sheepID, 0), OnSacrifice);
    }

    void OnSacrifice(string error, string message) {
        Loading.Hide();
        if(error != null) {
            return;
        }

        // Status 4 keeps this sheep out of the list that OnEnable rebuilds below.
        breedableRam[ramIdx].status = 4;
        breedableRam[ramIdx].GoToHell();

        JSONClass result = (JSONClass)JSONNode.Parse(message);
        string itemGiven = result["item"];
        TextEffect.PlayOnQueueAndForget(TextLocalization.Language.text(new string[]{"getItem", itemGiven}), 120, new Vector3(0.5f * Screen.width, 0.8f * Screen.height), new TextEffectPackage(new TextColorTween(new Color(1f, 1f, 1f, 0f), new Color(1f, 0.2f, 0.2f, 1f), 3.8f), new TextScaleTween(0.3f, 1f, 3.8f), new TextPositionTween(new Vector3(0, 50), Vector3.zero, 3.8f)), 0.7f, new TextEffectPackage(new TextColorTween(new Color(1f, 0.2f,0.2f,1f), new Color(1f, 0.5f, 0.5f, 0f), 3f)));
        // The rebuild also resets ramIdx to 0, or to -1 if no candidate is left.
        OnEnable();
    }

    public void ChangeRam() {
        if(ramIdx < 0) return;

        ramIdx ++;
        // Wraps around; with 3 candidates the index goes 0, 1, 2, 0.
        if(ramIdx >= breedableRam.Count) ramIdx = 0;
        RefreshRam();
    }

    public void Upgrade() {
        BuildController.instance.OpenGeneric();
    }
}
