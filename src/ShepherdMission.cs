/*
 * Runs a chain of shepherd missions. It picks a random mission that the player's buildings allow,
 * counts progress toward it in SaveData, and queues reward dialogs once a target is reached. Game
 * events come in through one Add method per mission group, and each method ignores events while
 * the current mission belongs to another group. On completion the method queues A061 (with
 * Rewarded as its callback) and A062, then calls Generate, which stores the finished mission in
 * the static completed queue before the caller overwrites currentMission. When Rewarded runs
 * later, it dequeues that mission and GetReward pays its coins and XP.
 */
using TextLocalization;
/// <summary>
/// Mission state lives in SaveData.instance.currentMission and missionProgress. Only the pending
/// reward queue is held in this class, and it is held in memory only.
/// </summary>
public class ShepherdMission
{
    // Completed missions whose A061 reward dialog is still queued, oldest first.
    static System.Collections.Generic.Queue<ShepherdMissionEnum> completed = new System.Collections.Generic.Queue<ShepherdMissionEnum>();

    /// <summary>
    /// Every member is static, so an instance carries no state.
    /// </summary>
    public ShepherdMission()
    {

    }

    /// <summary>
    /// Rolls random mission values until one passes the building checks, then queues the A059 and
    /// A060 announcement dialogs and returns it. Callers must assign the result to currentMission
    /// after this call, not before.
    /// </summary>
    public static ShepherdMissionEnum Generate()
    {
        // The loop body always runs at least once, so this initial value is always replaced.
        ShepherdMissionEnum mission = ShepherdMissionEnum.none;
        // On completion the caller has not replaced currentMission yet: keep it for Rewarded.
        if (SaveData.instance.currentMission != ShepherdMissionEnum.none)
            completed.Enqueue(SaveData.instance.currentMission);

        var isValid = false;
        // Rejection sampling: each failed check re-rolls, so a mission whose building is missing
        // is never returned. Missions with no building rule always pass, which ends the loop.
        while (!isValid)
        {
            // The int overload of Range excludes its upper bound, so the roll is 1 to 17 and never
            // 0 or 18.
            mission = (ShepherdMissionEnum)UnityEngine.Random.Range(1, 18);
            // The breed missions come last in the enum order, so this single comparison makes BD10
            // a requirement for all of them.
            if (mission >= ShepherdMissionEnum.breed1 && !HasBuilding("BD10"))
                continue;
            // Each of the four specific sell missions needs its own building; sellAny20 has no
            // requirement.
            if (mission == ShepherdMissionEnum.sellCheese5 && !HasBuilding("BD09"))
                continue;
            if (mission == ShepherdMissionEnum.sellYarn5 && !HasBuilding("BD08"))
                continue;
            if (mission == ShepherdMissionEnum.sellMilk10 && !HasBuilding("BD07"))
                continue;
            if (mission == ShepherdMissionEnum.sellWool10 && !HasBuilding("BD06"))
                continue;
            isValid = true;
        }

        // Relies on the enum order coin, grow/evolve, sell, breed. Evolve missions therefore get
        // the growMission text key, and anything past sellCheese5 gets breedMission.
        string type = (mission <= ShepherdMissionEnum.coin5k) ? "coinMission" : (mission <= ShepherdMissionEnum.evolve15) ? "growMission" : (mission <= ShepherdMissionEnum.sellCheese5) ? "productMission" : "breedMission";
        DialogWindow.Add(Language.dialog("A059", Language.text(type), (GenericCallback<bool>)null));
        // The mission's ToString name is used as the text key. On completion these two dialogs
        // queue after the caller's A061 and A062.
        DialogWindow.Add(Language.dialog("A060", Language.text(mission.ToString()), (GenericCallback<bool>)null));

        return mission;
    }

    /// <summary>
    /// Linear scan of the profile's build list, matching exact type strings. An empty list returns
    /// false.
    /// </summary>
    static bool HasBuilding(string type)
    {
        for (int i = 0; i < ZallaDexLogin.PlayerProfile.BuildList.Length; i++)
            if (ZallaDexLogin.PlayerProfile.BuildList[i].type == type)
                return true;
        return false;
    }

    /// <summary>
    /// Adds earned coins to progress, but only while a coin mission is active. Any excess above the
    /// target is dropped when progress resets to zero.
    /// </summary>
    public static void AddCoinEarned(int coin)
    {
        // The lower bound excludes none; the upper bound stops at the last coin mission in enum
        // order.
        if (SaveData.instance.currentMission > ShepherdMissionEnum.none && SaveData.instance.currentMission <= ShepherdMissionEnum.coin5k) 
        {
            SaveData.instance.missionProgress = SaveData.instance.missionProgress + coin;
            switch (SaveData.instance.currentMission)
            {
                case ShepherdMissionEnum.coin1k:
                    // Example: progress 900 with 150 coins earned gives 1050, which completes the
                    // mission. The extra 50 is lost when progress resets.
                    if (SaveData.instance.missionProgress >= 1000)
                    {
                        // Dialog order on completion is A061, A062, then Generate's A059 and A060.
                        // Rewarded pairs with this A061 because Generate enqueues the finished
                        // mission in the same call.
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "10", "50", (GenericCallback<bool>)null));
                        // Generate reads currentMission before this assignment replaces it.
                        // Resetting progress afterwards starts the new mission at zero.
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
                case ShepherdMissionEnum.coin2k:
                    if (SaveData.instance.missionProgress >= 2000)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "30", "150", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
                case ShepherdMissionEnum.coin3k:
                    if (SaveData.instance.missionProgress >= 3000)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "50", "250", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
                case ShepherdMissionEnum.coin4k:
                    if (SaveData.instance.missionProgress >= 4000)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "70", "350", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
                case ShepherdMissionEnum.coin5k:
                    if (SaveData.instance.missionProgress >= 5000)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "100", "500", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Counts one step per call while grow5 or grow20 is active. Evolve events are counted
    /// separately by AddEvolve.
    /// </summary>
    public static void AddGrow()
    {
        if (SaveData.instance.currentMission == ShepherdMissionEnum.grow5 || SaveData.instance.currentMission == ShepherdMissionEnum.grow20)
        {
            SaveData.instance.missionProgress = SaveData.instance.missionProgress + 1;
            switch (SaveData.instance.currentMission)
            {
                case ShepherdMissionEnum.grow5:
                    if (SaveData.instance.missionProgress >= 5)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "20", "100", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
                case ShepherdMissionEnum.grow20:
                    if (SaveData.instance.missionProgress >= 20)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "100", "700", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Counts one evolution per call, but only for the evolve3 and evolve15 missions.
    /// </summary>
    public static void AddEvolve()
    {
        if (SaveData.instance.currentMission == ShepherdMissionEnum.evolve3 || SaveData.instance.currentMission == ShepherdMissionEnum.evolve15)
        {
            SaveData.instance.missionProgress = SaveData.instance.missionProgress + 1;
            switch (SaveData.instance.currentMission)
            {
                case ShepherdMissionEnum.evolve3:
                    if (SaveData.instance.missionProgress >= 3)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "60", "300", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
                case ShepherdMissionEnum.evolve15:
                    if (SaveData.instance.missionProgress >= 15)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "250", "1200", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Counts sold product units for the sell missions. The item code decides whether a specific
    /// sell mission counts the sale.
    /// </summary>
    public static void AddProductSold(string item, int count)
    {
        if (SaveData.instance.currentMission >= ShepherdMissionEnum.sellAny20 && SaveData.instance.currentMission <= ShepherdMissionEnum.sellCheese5)
        {
            switch (SaveData.instance.currentMission)
            {
                case ShepherdMissionEnum.sellAny20:
                    // Any item counts here, with no prefix check, so item is never read in this
                    // case.
                    SaveData.instance.missionProgress = SaveData.instance.missionProgress + count;
                    if (SaveData.instance.missionProgress >= 20)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "20", "250", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
                case ShepherdMissionEnum.sellWool10:
                    // Matches on the first four characters of the item code. Substring throws for
                    // codes shorter than four characters, so every item passed to a specific sell
                    // mission needs at least four.
                    if (item.Substring(0, 4) == "W001")
                    {
                        SaveData.instance.missionProgress = SaveData.instance.missionProgress + count;
                    }
                    // The threshold is checked even when the item did not match. Example:
                    // sellWool10 at progress 8 selling three W001 units reaches 11 and completes.
                    if (SaveData.instance.missionProgress >= 10)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "30", "300", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
                case ShepherdMissionEnum.sellMilk10:
                    if (item.Substring(0, 4) == "P101")
                    {
                        SaveData.instance.missionProgress = SaveData.instance.missionProgress + count;
                    }
                    if (SaveData.instance.missionProgress >= 10)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "45", "500", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
                case ShepherdMissionEnum.sellYarn5:
                    if (item.Substring(0, 4) == "W002")
                    {
                        SaveData.instance.missionProgress = SaveData.instance.missionProgress + count;
                    }
                    if (SaveData.instance.missionProgress >= 5)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "50", "500", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
                case ShepherdMissionEnum.sellCheese5:
                    if (item.Substring(0, 4) == "P102")
                    {
                        SaveData.instance.missionProgress = SaveData.instance.missionProgress + count;
                    }
                    if (SaveData.instance.missionProgress >= 5)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "80", "800", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// The &gt;= test covers breed1, breed3 and breed5, the last values in enum order. Each call
    /// adds one bred animal.
    /// </summary>
    public static void AddBreed()
    {
        if (SaveData.instance.currentMission >= ShepherdMissionEnum.breed1)
        {
            SaveData.instance.missionProgress = SaveData.instance.missionProgress + 1;
            switch (SaveData.instance.currentMission)
            {
                case ShepherdMissionEnum.breed1:
                    // The increment above makes progress at least 1, so breed1 completes on its
                    // first counted call.
                    if (SaveData.instance.missionProgress >= 1)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "15", "300", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
                case ShepherdMissionEnum.breed3:
                    if (SaveData.instance.missionProgress >= 3)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "60", "1200", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
                case ShepherdMissionEnum.breed5:
                    if (SaveData.instance.missionProgress >= 5)
                    {
                        DialogWindow.Add(Language.dialog("A061", new GenericCallback<bool>(Rewarded)));
                        DialogWindow.Add(Language.dialog("A062", "120", "1800", (GenericCallback<bool>)null));
                        SaveData.instance.currentMission = Generate();
                        SaveData.instance.missionProgress = 0;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Pays for the completed mission whose dialog this is, not the one Generate put in its place.
    /// A mission missing from the switch pays nothing. Each pair here is (xp, coins) and must match the A062 strings.
    /// </summary>
    static void Rewarded(bool result)
    {
        // Takes the oldest mission still waiting for payment. Dequeue throws on an empty queue, so
        // each A061 callback must match exactly one enqueue done by Generate.
        switch (completed.Dequeue())
        {
            case ShepherdMissionEnum.coin1k:
                GetReward(10, 50);
                break;
            case ShepherdMissionEnum.coin2k:
                GetReward(30, 150);
                break;
            case ShepherdMissionEnum.coin3k:
                GetReward(50, 250);
                break;
            case ShepherdMissionEnum.coin4k:
                GetReward(70, 350);
                break;
            case ShepherdMissionEnum.coin5k:
                GetReward(100, 500);
                break;
            case ShepherdMissionEnum.grow5:
                GetReward(20, 100);
                break;
            case ShepherdMissionEnum.grow20:
                GetReward(100, 700);
                break;
            case ShepherdMissionEnum.evolve3:
                GetReward(60, 300);
                break;
            case ShepherdMissionEnum.evolve15:
                GetReward(250, 1200);
                break;
            case ShepherdMissionEnum.sellAny20:
                GetReward(20, 250);
                break;
            case ShepherdMissionEnum.sellWool10:
                GetReward(30, 300);
                break;
            case ShepherdMissionEnum.sellMilk10:
                GetReward(45, 500);
                break;
            case ShepherdMissionEnum.sellYarn5:
                GetReward(50, 500);
                break;
            case ShepherdMissionEnum.sellCheese5:
                GetReward(80, 800);
                break;
            case ShepherdMissionEnum.breed1:
                GetReward(15, 300);
                break;
            case ShepherdMissionEnum.breed3:
                GetReward(60, 1200);
                break;
            case ShepherdMissionEnum.breed5:
                GetReward(120, 1800);
                break;
        }
    }

    /// <summary>
    /// Credits coins locally, reports the coin earn to the player profile's stats, then adds XP.
    /// </summary>
    static void GetReward(int xp, int coin)
    {
        SaveData.earnCurrency(InGameCurrency.coin, coin);
        // onUpdate is the completion callback for this query. The coins were already credited on
        // the line above.
        ZallaDexLogin.PlayerProfile.statsQuery(new ZallaDexLogin.StatsQuery(ZallaDexLogin.StatsAction.earn, "coin", coin), new ZallaDexLogin.ZallaDexProfileCallback(onUpdate));
        SaveData.earnXp(xp);
    }

    /// <summary>
    /// The body is empty, so error and message are not used.
    /// </summary>
    static void onUpdate(string error, string message)
    {

    }
    
    /// <summary>
    /// Gives the current mission's target as display text, with thousands separators for coin
    /// targets. Each value here must match the threshold in the matching Add method.
    /// </summary>
    public static string ProgressTotal
    {
        get
        {
            switch (SaveData.instance.currentMission)
            {
                case ShepherdMissionEnum.coin1k:
                    return "1,000";
                case ShepherdMissionEnum.coin2k:
                    return "2,000";
                case ShepherdMissionEnum.coin3k:
                    return "3,000";
                case ShepherdMissionEnum.coin4k:
                    return "4,000";
                case ShepherdMissionEnum.coin5k:
                    return "5,000";
                case ShepherdMissionEnum.grow5:
                    return "5";
                case ShepherdMissionEnum.grow20:
                    return "20";
                case ShepherdMissionEnum.evolve3:
                    return "3";
                case ShepherdMissionEnum.evolve15:
                    return "15";
                case ShepherdMissionEnum.sellAny20:
                    return "20";
                case ShepherdMissionEnum.sellWool10:
                    return "10";
                case ShepherdMissionEnum.sellMilk10:
                    return "10";
                case ShepherdMissionEnum.sellYarn5:
                    return "5";
                case ShepherdMissionEnum.sellCheese5:
                    return "5";
                case ShepherdMissionEnum.breed1:
                    return "1";
                case ShepherdMissionEnum.breed3:
                    return "3";
                case ShepherdMissionEnum.breed5:
                    return "5";
            }
            // Returned for none or for any mission missing from the switch.
            return "0";
        }
    }
}
