/*
 * Runs the town screen and moves the player between the town and a battle. WakeUp and
 * ReturnFromGuild fade the HUD in and bring the selected dragoon, plus any deck pets, into the
 * town. updateHUD and Update keep the coin, gem, energy and XP displays current. StartBattle sets
 * up a random background and plays a camera and white-flash transition into BattleController, and
 * ReturnToTown plays the reverse. The class also reschedules local notifications and reloads scene
 * 0 after a long loss of focus. Every member reaches shared state through static singletons set in
 * Awake, and Protagonist stays null until a wake or guild sequence picks the character.
 */
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;
using System;
using SimpleJSON;
using System.Collections.Generic;
using ZallaDexLogin;

public class DragoonTown : MonoBehaviour
{
    public static DragoonTown instance;

    public UISprite hudSprite, tagSprite, hudButtonFlash;
    public Transform town;
    public GameObject townCloud;
    public SpriteRenderer flashWhite;
    public UILabel coinLabel, gemLabel;
    public UISprite xpBar;
    public UILabel ergLabel, ergTimerLabel;
    public Animator mailerAnim;
    public SpriteRenderer flashSprite;
    public GameObject mailPanel, tutorialFinger;

    public OpenPanelButton[] townButtons = new OpenPanelButton[1];
    public Dragoon[] chars = new Dragoon[3];
    public Hatchling[] hatchlings = new Hatchling[2];

    /// <summary>
    /// Set once unread mail has opened the mail panel, so flashButtons auto-opens it at most once
    /// for this instance.
    /// </summary>
    bool mailAlerted;

    Dragoon protagonist;
    public static Dragoon Protagonist {
        get {
            return instance.protagonist;
        }
    }

    bool started;
    bool timerOn;
    float timer;
    private DateTime suspendTime;
    private bool restartInit;

    #region UNITY_FUNCTION
    void Awake()
    {
        instance = this;
        // The mailer animation stays frozen until WakeUp sets its speed to 0.63.
        mailerAnim.speed = 0f;
    }

    //Some maanger classes might not have finished start before execution
    public void WakeUp() {
        // The coroutine starts on every call, but the flag below makes the mail, mission and
        // leaderboard requests and the notification setup run only on the first call.
        StartCoroutine(wakeSequence());

        if (!started) {
            UpdateLocalNotifications();
            started = true;
            PlayerProfile.getMail(OnMailLoaded);
            PlayerProfile.missionQuery(0, OnMissionLoaded);
            GetLeaderboard();
        }

        mailerAnim.speed = 0.63f;
    }

    IEnumerator wakeSequence()
    {
        // The dragoon is picked by the saved selectedChar index, so that index must be within the
        // chars array of three.
        protagonist = chars[DragoonSave.instance.selectedChar];
        protagonist.GoToTown();
        // A pet is placed only when its slot in the first deck holds a value above zero; the left
        // pet and the right pet walk between mirrored start and end points.
        if (PlayerProfile.DeckList[0].pets[0] > 0) {
            hatchlings[0].SetSkin(DragoonSave.leftPet.type);
            hatchlings[0].GoToTown(new Vector3(-8f, -41.2f, -10f), new Vector3(-2.27f, -35.93f, -10f));
        }
        if (PlayerProfile.DeckList[0].pets[1] > 0) {
            hatchlings[1].SetSkin(DragoonSave.rightPet.type);
            hatchlings[1].GoToTown(new Vector3(8f, -41.2f, -10f), new Vector3(2.618f, -36.878f, -10f));
        }

        float timer = 0f;
        // The fade-in runs for about 0.83 seconds, since timer grows by 1.2 per second.
        while (timer < 1f) {
            timer += Time.deltaTime * 1.2f;
            hudSprite.alpha = Mathf.Lerp(0f, 1f, timer);
            yield return null;
        }

        // Players below level 2 see the tutorial finger after 1.8 seconds, unless the battle room
        // has already been opened.
        if (DragoonSave.instance.level < 2) {
            yield return new WaitForSeconds(1.8f);
            if (!BattleRoom.openned) {
                instance.tutorialFinger.SetActive(true);
            }
        }
    }

    public void ReturnFromGuild() {
        StartCoroutine(guildSequence());
    }

    IEnumerator guildSequence() {
        protagonist = chars[DragoonSave.instance.selectedChar];
        protagonist.GoToTown();

        float timer = 0f;
        while (timer < 1f) {
            timer += Time.deltaTime * 1.2f;
            hudSprite.alpha = Mathf.Lerp(0f, 1f, timer);
            yield return null;
        }
    }

    public void updateHUD() {
        coinLabel.text = DragoonSave.instance.coin.ToString ("N0");
        gemLabel.text = DragoonSave.instance.gem.ToString ("N0");
        int erg = DragoonSave.instance.erg1;
        ergLabel.text = erg + " / " + DragoonSave.instance.erg1max;
        // Only this method turns the energy timer on. Update turns it off again once energy
        // reaches its maximum.
        if(erg < DragoonSave.instance.erg1max) timerOn = true;

        updateXpBar();
    }

    void Update() {
        if(!timerOn) return;
        timer += Time.deltaTime;
        // Update exits early until a second has built up, so the labels refresh about once per
        // second rather than every frame.
        if(timer < 1f) return;
        timer = 0;
        int erg = DragoonSave.instance.erg1;
        ergTimerLabel.text = TextLocalization.Language.shortTimer(DragoonSave.instance.erg1Next);
        ergLabel.text = erg + " / " + DragoonSave.instance.erg1max;
        if (erg >= DragoonSave.instance.erg1max) {
            ergTimerLabel.text = string.Empty;
            timerOn = false;
        }
    }

    void updateXpBar() {
        // addLevel counts the levels gained since the last update, floored at zero. It is read
        // before DragoonSave.level is overwritten just below.
        float addLevel = PlayerProfile.playerStats["playerLvl"].AsFloat - DragoonSave.instance.level;
        if(addLevel < 0f) addLevel = 0f;
        DragoonSave.instance.level = PlayerProfile.playerStats["playerLvl"].AsInt;
        DragoonSave.instance.xp = PlayerProfile.playerStats["xp"].AsInt;
        float xpLow = PlayerProfile.playerStats["xplow"].AsFloat;
        float xpHi = PlayerProfile.playerStats["xphi"].AsFloat;

        // barEnd is the fraction of the current level's XP range, clamped to 0 to 1. For example,
        // xp 150 with xplow 100 and xphi 300 gives 0.25.
        float barEnd = Mathf.Clamp((DragoonSave.instance.xp - xpLow) / (xpHi - xpLow), 0, 1);
        if(xpBar.fillAmount != barEnd) {
            // The fill target is raised by the number of levels gained, so the fill animation
            // wraps once per level before it settles on barEnd.
            StartCoroutine(XpBarFillUp(xpBar.fillAmount, barEnd + addLevel));
        }
    }

    IEnumerator XpBarFillUp(float start, float end) {
        float timer = 0;
        while(timer < 1f) {
            // The fill takes about 2.5 seconds. Any value of 1 or more wraps back toward 0. For
            // example, a start of 0.8 and an end of 1.2 (barEnd 0.2 plus one level) runs up to the
            // top, restarts at 0 and ends at 0.2.
            timer += Time.deltaTime * 0.4f;
            float fill = Mathf.Lerp(start, end, timer);
            while(fill >= 1) fill -= 1;
            xpBar.fillAmount = fill;
            yield return null;
        }
    }

    #endregion
    #region BUTTON_FUNCTION

    public void ToggleButtons(bool on) {
        for (int i = 0; i < townButtons.Length; i++) {
            // Disabling the colliders stops the town buttons from taking clicks during a battle
            // transition.
            townButtons [i].collider.enabled = on;
        }
        if(on) {
            StartCoroutine(flashButtons());
            if(tagSprite.alpha < 1f) StartCoroutine(showTag());
        }
    }

    IEnumerator showTag() {
        float timer = 0;
        while(timer < 1f) {
            timer += Time.deltaTime * 2.25f;
            tagSprite.alpha = Mathf.Lerp(0f, 1f, timer);
            yield return null;
        }
    }

    IEnumerator flashButtons() {
        // The material is shared, so _FlashAmount changes on every renderer that uses this
        // material, not only on flashSprite.
        Material mat = flashSprite.sharedMaterial;
        // Two pulses, each rising for about 0.22 seconds and falling for about 0.22 seconds at a
        // rate of 4.5 per second.
        for (int i = 0; i < 2; i++) {
            float timer = 0f;
            while (timer < 1f) {
                timer += Time.deltaTime * 4.5f;
                mat.SetFloat("_FlashAmount", Mathf.Lerp(0f, 0.35f, timer));
                hudButtonFlash.alpha = Mathf.Lerp(0f, 1f, timer);
                yield return null;
            }
            timer = 0;
            while(timer < 1f) {
                timer += Time.deltaTime * 4.5f;
                mat.SetFloat("_FlashAmount", Mathf.Lerp(0.35f, 0f, timer));
                hudButtonFlash.alpha = Mathf.Lerp(1f, 0f, timer);
                yield return null;
            }
        }
        // After the flashes, the mail panel opens for the first unread mail found, and yield break
        // stops the search.
        if(!mailAlerted && PlayerProfile.Mail.Length > 0) {
            for(int i = 0; i < PlayerProfile.Mail.Length; i++) {
                if (!PlayerProfile.Mail[i].isRead) {
                    mailAlerted = true;
                    OpenPanelButton.Open(mailPanel);
                    yield break;
                }
            }
        }
    }

    public void StartBattle()
    {
        // The int overload of Range excludes its upper bound, so element is 0, 1, 2 or 3. It
        // selects the background entry and is also handed to BattleController.
        int element = UnityEngine.Random.Range(0, 4);
        BattleController.instance.currentElement = element;
        JSONNode currentBg = DragoonConfig.instance.BackgroundCfg[0][element];
        string[] prefabNames = new string[currentBg["prefab"].Count];
        // Copies the JSON prefab list into a plain string array for ReadyBackground.
        for (int i=0; i < prefabNames.Length; i++) {
            prefabNames[i] = currentBg["prefab"][i];
        }
        ScrollBackground.instance.ReadyBackground(currentBg["gfx"], prefabNames);

        OpenPanelButton.Open(null);
        ToggleButtons(false);
        StartCoroutine(battleSequence());
    }

    IEnumerator battleSequence()
    {
        // Nothing in the transition starts until the background reports that it is ready.
        while(!ScrollBackground.instance.BackgroundIsReady()) {
            yield return null;
        }

        //SFX and BGM
        MasterAudio.StartPlaylist("battleTheme");
        MasterAudio.PlaySoundAndForget("Roar");
        float timer = 0f;
        Camera cam = Camera.main;
        Transform camTran = cam.transform;
        protagonist.anim.SetBool("town", false);
        townCloud.SetActive(true);
        Drop.gravityMultiplier = 1f;
        if (PlayerProfile.DeckList[0].pets[0] > 0) {
            hatchlings[0].AttachToDragoon(new Vector3(-5.3f, -3.3f, 0));
        }
        if (PlayerProfile.DeckList[0].pets[1] > 0) {
            hatchlings[1].AttachToDragoon(new Vector3(5.3f, -3.3f, 0));
        }
        tagSprite.alpha = 0f;

        // Phase 1, one second: the camera zooms in from size 6.11 to 3.5 and dips toward the
        // ground while the HUD fades out.
        while(timer < 1f) {
            timer += Time.deltaTime * 1f;
            //shrink camera size to near the ground
            cam.orthographicSize = Mathf.Lerp(6.11f, 3.5f, timer);

            //moves the town upwards behind the cloud mass
            camTran.position = new Vector3(0, Mathf.Lerp(-32f, -34.8f, timer), -100f);
            protagonist.transform.position = new Vector3(0, Mathf.Lerp(-36.5f, -35.5f, timer), -10f);
            //old hud fade out
            hudSprite.alpha = Mathf.Lerp(1f, 0f, timer);
            yield return null;
        }

        timer = 0f;
        flashWhite.enabled = true;
        // Phase 2, about 1.54 seconds: the screen turns fully white while the town shrinks to 60
        // percent.
        while (timer < 1f) {
            timer += Time.deltaTime * 0.65f;

            camTran.position = new Vector3(0, Mathf.Lerp(-34.8f, -32f, timer), -100f);
            town.localScale = Vector3.one * Mathf.Lerp(1f, 0.6f, timer);
            protagonist.transform.position = new Vector3(0, Mathf.Lerp(-35.5f, -32f, timer), -10f);
            flashWhite.color = new Color(1, 1, 1, Mathf.Lerp(0f, 1f, timer));
            yield return null;
        }

        //prepare
        BattleController.instance.StartGame();

        timer = 0;
        // Phase 3, 2.5 seconds: the camera pulls up to y 0 and zooms out to size 16 for the battle
        // view.
        while (timer < 1f) {
            timer += Time.deltaTime * 0.4f;

            camTran.position = new Vector3(0, Mathf.Lerp(-32f, 0f, timer), -100f);
            cam.orthographicSize = Mathf.Lerp(3.5f, 16f, timer);
            protagonist.transform.position = new Vector3(0, Mathf.Lerp(-32f, -10.3f, timer), -10f);
            yield return null;
        }

		timer = 0;
		while (timer < 1f) {
			// The white overlay fades out in about 0.2 seconds, and the cloud is hidden two
			// seconds later.
			timer += Time.deltaTime * 5f;
			flashWhite.color = new Color(1, 1, 1, Mathf.Lerp(1f, 0f, timer));
			yield return null;
		}
		flashWhite.enabled = false;
        yield return new WaitForSeconds(2f);
        townCloud.SetActive(false);
    }

    public void ReturnToTown()
    {
        // The same refreshes as the first WakeUp, but sent again on every return.
        GetLeaderboard();
        PlayerProfile.getMail(OnMailLoaded);
        PlayerProfile.missionQuery(0, OnMissionLoaded);

        StartCoroutine(returnSequence());
    }

    IEnumerator returnSequence()
    {
        townCloud.SetActive(true);
        yield return new WaitForSeconds(2f);
        MasterAudio.StartPlaylist("menuTheme");
        MasterAudio.PlaySoundAndForget("Wing");
        float timer = 0f;
        flashWhite.enabled = true;
        while (timer < 1f) {
            timer += Time.deltaTime * 1f;
            // Fades to white in one second so that the battle-to-town reset that follows stays
            // hidden.
            flashWhite.color = new Color(1, 1, 1, Mathf.Lerp(0, 1f, timer));
            yield return null;
        }

        Camera cam = Camera.main;
        Transform camTran = cam.transform;
        // Restores the town camera values that battleSequence started from, with size 6.11 and y
        // -32, and undoes the town shrink.
        cam.orthographicSize = 6.11f;
        camTran.position = new Vector3(0, -32f, -100f);
        townCloud.SetActive(false);
        town.localScale = Vector3.one;
        timer = 0;
        ScrollBackground.instance.Dispose();
        protagonist.GoToTown();
        if (PlayerProfile.DeckList[0].pets[0] > 0) {
            hatchlings[0].GoToTown(new Vector3(-8f, -41.2f, -10f), new Vector3(-2.27f, -35.93f, -10f));
        }
        if (PlayerProfile.DeckList[0].pets[1] > 0) {
            hatchlings[1].GoToTown(new Vector3(8f, -41.2f, -10f), new Vector3(2.618f, -36.878f, -10f));
        }
        BattleController.instance.HideCover();

        while (timer < 1f) {
            timer += Time.deltaTime * 1f;
            flashWhite.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, timer));
            yield return null;
        }

        flashWhite.enabled = false;
        timer = 0;
        UpdateLocalNotifications();
    }

    void OnMailLoaded(string error, string message) {
    }

    void OnMissionLoaded(string error, string message) {
    }

    public void GetLeaderboard(){
        // Sends nine requests, one for each pairing of the three stats with the player-relative,
        // top and friends boards, and all of them share one handler.
        PlayerProfile.retreiveLeaderboard("playerLvl", OnLeaderBoardLoaded);
        PlayerProfile.retreiveLeaderboard("score", OnLeaderBoardLoaded);
        PlayerProfile.retreiveLeaderboard("distance", OnLeaderBoardLoaded);

        PlayerProfile.retreiveLeaderboardTop("playerLvl", OnLeaderBoardLoaded);
        PlayerProfile.retreiveLeaderboardTop("score", OnLeaderBoardLoaded);
        PlayerProfile.retreiveLeaderboardTop("distance", OnLeaderBoardLoaded);

        // Friends
        PlayerProfile.retreiveLeaderboardFriends("playerLvl", OnLeaderBoardLoaded);
        PlayerProfile.retreiveLeaderboardFriends("score", OnLeaderBoardLoaded);
        PlayerProfile.retreiveLeaderboardFriends("distance", OnLeaderBoardLoaded);
    }

    void OnLeaderBoardLoaded(string error, string message) {

    }

    public void ShowHUD() {
        StartCoroutine(fadeInSprite(hudSprite));
    }

    IEnumerator fadeInSprite(UISprite sprite) {
        float timer = 0;
        while(timer < 1f) {
            timer += Time.deltaTime * 1.2f;
            sprite.alpha = Mathf.Lerp(0f, 1f, timer);
            yield return null;
        }
    }

    private void UpdateLocalNotifications()
    {
        try {
            UM_NotificationController.instance.CancelAllLocalNotifications();
        }
        catch {
            // When cancelling throws, these two stored keys are deleted, and scheduling is still
            // attempted afterwards.
            if(PlayerPrefs.HasKey("AndroidNotificationManagerKey")) PlayerPrefs.DeleteKey("AndroidNotificationManagerKey");
            if(PlayerPrefs.HasKey("AndroidNotificationManagerKey_ID")) PlayerPrefs.DeleteKey("AndroidNotificationManagerKey_ID");
        }

        try {
            // Delays are given in seconds: 259200 for three days, 604800 for seven days and 28800
            // for eight hours. Any exception while scheduling is swallowed.
            UM_NotificationController.instance.ScheduleLocalNotification (TextLocalization.Language.text("gameName"), TextLocalization.Language.text("comeBack3day"), 3600 * 72);
            UM_NotificationController.instance.ScheduleLocalNotification (TextLocalization.Language.text("gameName"), TextLocalization.Language.text("comeBack7day"), 3600 * 168);
            UM_NotificationController.instance.ScheduleLocalNotification (TextLocalization.Language.text("gameName"), TextLocalization.Language.text("comeBack"), 3600 * 8);
        }
        catch {}
    }

    private void OnApplicationFocus(bool pauseStatus){
        // The argument is the focus state, so after the inversion true means focus was lost.
        pauseStatus = !pauseStatus;
        if(pauseStatus) {
            restartInit = true;
            suspendTime = DateTime.Now;
        }
        else {
            // restartInit makes sure a suspend time was recorded before any elapsed time is
            // measured.
            if(!restartInit) return;
            TimeSpan suspendSpan = DateTime.Now - suspendTime;
            // An absence of more than 15 minutes reloads scene 0; a shorter one continues the
            // session.
            if(suspendSpan.TotalMinutes > 15) {
                Restart();
            } 
        }
    }

    private void Restart() {
        // TextEffect is released before the scene reload.
        TextEffect.Release();
        Application.LoadLevel(0);
    }

    #endregion
}
