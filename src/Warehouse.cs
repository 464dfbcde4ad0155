/*
 * Keeps a static list of item stacks, built from the player's item counts and warehouse buildings,
 * and shows it as pages of eight pallets. UpdateSize recomputes the slot count, the stack cap and
 * the stacks. isFull calls it lazily, and OnEnable and a successful sale call it again. Refresh
 * maps each page position to a pallet state, and Select highlights one. Sell sends the selected
 * stack to the server, then records coins, revenue statistics and mission progress. Because the
 * state is static, other classes read it through GetStack and isFull.
 */
using UnityEngine;
using System.Collections.Generic;

public class Warehouse : MonoBehaviour
{
    public static Warehouse instance = null;
    public WarehousePallet[] pallet = new WarehousePallet[8];
    public UISprite[] itemTemplate = new UISprite[6];
    public GameObject prev;
    public GameObject next;

    int page;
    /// <summary>
    /// Index of the highlighted pallet within the current page, or -1 for none.
    /// </summary>
    int selected = -1;
    /// <summary>
    /// Slot total summed over all warehouse buildings; maxStack below is the cap from the
    /// highest-ranked one.
    /// </summary>
    static int maxSlot;
    static int maxStack; //per pallet
    /// <summary>
    /// Set by UpdateSize; isFull recomputes only while it is false.
    /// </summary>
    public static bool sizeChecked;

    /// <summary>
    /// Item code and quantity of the stack being sold, held until OnSold passes them to the mission
    /// hooks.
    /// </summary>
    string soldItem; int soldCount;

    public static bool isFull
    {
        get
        {
            if (!sizeChecked) { UpdateSize(); }
            // A player with no warehouse counts as full. Otherwise the warehouse is full once every
            // slot holds a stack.
            return (maxSlot == 0 || stacks.Count >= maxSlot);
        }
    }

    /// <summary>
    /// One pallet's worth of an item: its code and a quantity no larger than maxStack.
    /// </summary>
    public struct Stack
    {
        public string item;
        public int qty;

        public Stack(string item, int qty)
        {
            this.item = item;
            this.qty = qty;
        }
    }
    /// <summary>
    /// Rebuilt from scratch on each UpdateSize, in ItemList order, with an item's full stacks
    /// before its remainder; null until the first UpdateSize.
    /// </summary>
    static List<Stack> stacks;

    /// <summary>
    /// idx is a position on the current page, so 3 on page 2 reads stacks[19]. Requires the
    /// instance and the stacks to exist.
    /// </summary>
    public static Stack GetStack(int idx)
    {
        return stacks[(instance.page * 8) + idx];
    }

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        // Each opening starts on the first page and rebuilds the stacks before drawing.
        page = 0;
        UpdateSize();
        Refresh();

        // Opening the warehouse at tutorial stage 10 moves the tutorial to stage 11.
        if (SaveData.instance.tutorialStage == 10)
        {
            SaveData.SetTutorialStage(11);
            ShepherdTutorial.instance.Load(11);
        }
    }

    void Refresh()
    {
        // The next arrow shows only if stacks remain past this page: with 9 stacks, page 0 shows
        // it since 9 > 8.
        prev.SetActive(page > 0);
        next.SetActive(stacks.Count > (page + 1) * 8);

        // The selection is page-relative, so every redraw clears it.
        Select(-1);

        for (int i = 0; i < 8; i++)
        {
            // Positions at or beyond maxSlot, the pallet count, are drawn as locked.
            if (page * 8 + i >= maxSlot)
            {
                //locked
                pallet[i].HidePallet();
            }
            else if (page * 8 + i >= stacks.Count)
            {
                //empty
                pallet[i].HideItem();
            }
            else
            {
                // The fifth character of the item code is a rarity letter, E to A giving 0 to 4,
                // and an unknown letter leaves 0. The first four characters pick the item
                // template: 0 to 4 for the five listed codes and 5 for any other.
                int itemIdx = 0;
                int rarityIdx = 0;

                string productCode = stacks[page * 8 + i].item.Substring(0, 4);

                switch (stacks[page * 8 + i].item[4])
                {
                    case 'A':
                        rarityIdx = 4;
                        break;
                    case 'B':
                        rarityIdx = 3;
                        break;
                    case 'C':
                        rarityIdx = 2;
                        break;
                    case 'D':
                        rarityIdx = 1;
                        break;
                    case 'E':
                        rarityIdx = 0;
                        break;
                }

                if (productCode == "W001")
                {
                    itemIdx = 0;
                }
                else if (productCode == "P101")
                {
                    itemIdx = 1;
                }
                else if (productCode == "W002")
                {
                    itemIdx = 2;
                }
                else if (productCode == "W003")
                {
                    itemIdx = 3;
                }
                else if (productCode == "P102")
                {
                    itemIdx = 4;
                }
                else
                {
                    itemIdx = 5;
                }

                // The rarity index also indexes itemTemplate, but only that template's colour is
                // used, as the item's tint.
                pallet[i].ShowItem(itemTemplate[itemIdx], itemTemplate[rarityIdx], i);
            }
        }
    }

    /// <summary>
    /// Restores the old pallet to white, then tints the new one yellow; -1 only clears.
    /// </summary>
    public void Select(int idx)
    {
        if (selected > -1)
        {
            pallet[selected].mySprite.color = Color.white;
        }
        selected = idx;
        if (selected < 0) { return; }
        pallet[selected].mySprite.color = Color.yellow;
    }

    public void PageUp()
    {
        // Refresh redraws the pallets and resets the arrows for the new page.
        page--;
        Refresh();
    }

    public void PageDown()
    {
        page++;
        Refresh();
    }

    public void Upgrade()
    {
        BuildController.instance.OpenGeneric();
    }

    public void Sell()
    {
        // Selling needs a highlighted pallet.
        if (selected < 0) { return; }
        ConfirmationWindow.Create(TextLocalization.Language.text("confirmSellProduct"), OnConfirmSell);
    }

    void OnConfirmSell(bool result)
    {
        if (!result) { return; }

        Loading.Show();
        // Only the selected stack is sold, not every unit of the item; its code and count are
        // saved for OnSold.
        soldItem = stacks[(page * 8) + selected].item;
        soldCount = stacks[(page * 8) + selected].qty;
        ZallaDexLogin.PlayerProfile.itemQuery(new ZallaDexLogin.ItemQuery(ZallaDexLogin.ItemAction.sell, stacks[(page * 8) + selected].item, stacks[(page * 8) + selected].qty), new ZallaDexLogin.ZallaDexProfileCallback(OnSold));
    }

    void OnSold(string error, string message)
    {
        // The tutorial step advances on any reply, before the error check.
        if (SaveData.instance.tutorialStage == 11)
        {
            SaveData.SetTutorialStage(12);
            ShepherdTutorial.instance.Load(12);
        }

        Loading.Hide();

        if (error != null) { return; }
        // The reply message is the coin amount as text and is parsed again at each use below; text
        // that is not numeric throws.
        SaveData.earnCurrency(InGameCurrency.coin, int.Parse(message));

        // Stacks are rebuilt from ItemList and the pallets redrawn after the sale.
        UpdateSize();
        Refresh();

        TextEffect.PlayOnQueueAndForget(TextLocalization.Language.text("getCoin") + message, 120, new Vector3(0.5f * Screen.width, 0.8f * Screen.height), new TextEffectPackage(new TextColorTween(new Color(1, 1, 1, 0), new Color(1, 0.2f, 0.2f, 1), 3.8f), new TextScaleTween(0.3f, 1f, 3.8f), new TextPositionTween(new Vector3(0, 50), Vector3.zero, 3.8f)), 0.7f, new TextEffectPackage(new TextColorTween(new Color(1, 0.2f, 0.2f, 1), new Color(1, 0.5f, 0.5f, 0), 3)));
        ShepherdMission.AddCoinEarned(int.Parse(message)); //collect coins Shepherd mission hook
        ShepherdMission.AddProductSold(soldItem, soldCount); //products sold Shepherd mission hook
        
        // The first sale of a day starts the day's revenue anew.
        if (SaveData.instance.salesDate != ZallaDexLogin.PlayerProfile.ServerTime.ToString("MM-dd-yyyy")) { SaveData.instance.dailyRevenue = 0; }
        // Sales add to the day's total, and the best daily total is kept: with a best of 800,
        // sales of 500 and then 400 in one day raise it to 900.
        SaveData.instance.dailyRevenue = SaveData.instance.dailyRevenue + int.Parse(message);
        if (SaveData.instance.dailyRevenue > SaveData.instance.dailyRevenueHi) { SaveData.instance.dailyRevenueHi = SaveData.instance.dailyRevenue; }
        
        SaveData.instance.revenueTotal = SaveData.instance.revenueTotal + int.Parse(message);
        // The sale date is stored as month-day-year of server time, and the best daily total is
        // then sent to the server stats.
        SaveData.instance.salesDate = ZallaDexLogin.PlayerProfile.ServerTime.ToString("MM-dd-yyyy");
        ZallaDexLogin.PlayerProfile.statsQuery(new ZallaDexLogin.StatsQuery(ZallaDexLogin.StatsAction.set, "dailyRevenue", SaveData.instance.dailyRevenueHi), new ZallaDexLogin.ZallaDexProfileCallback(onUpdate));

        SaveData.save();
    }

    /// <summary>
    /// The reply to the stats update is ignored.
    /// </summary>
    void onUpdate(string error, string message) { }

    public static void UpdateSize()
    {
        // Counters start at zero, so with no warehouse maxSlot stays 0 and no stacks are built.
        maxSlot = 0;
        maxStack = 0;

        for (int i = 0; i < ZallaDexLogin.PlayerProfile.BuildList.Length; i++)
        {
            if (ZallaDexLogin.PlayerProfile.BuildList[i].type == "BD02") //warehouse
            {
                // Each warehouse adds rank × 5 + 5 slots, and the cap is rank × 10 of the highest
                // rank. One rank 2 warehouse gives 15 slots holding up to 20 each; ranks 1 and 3
                // together give 30 slots holding up to 30 each.
                maxSlot += ZallaDexLogin.PlayerProfile.BuildList[i].rank * 5 + 5;
                maxStack = Mathf.Max(maxStack, ZallaDexLogin.PlayerProfile.BuildList[i].rank * 10);
            }
        }

        //update stacks
        stacks = new List<Stack>();

        if (maxSlot > 0 && maxStack > 0)
        {
            for (int i = 0; i < ZallaDexLogin.PlayerProfile.ItemList.Count; i++)
            {
                int q = ZallaDexLogin.PlayerProfile.ItemList[i].AsInt;
                // Quantities are split into full stacks plus a remainder. For example, 45 with a
                // cap of 20 becomes 20, 20 and 5. An item owned zero times takes no stack.
                while (q > maxStack)
                {
                    stacks.Add(new Stack(ZallaDexLogin.PlayerProfile.ItemList.getKeyAt(i), maxStack));
                    q -= maxStack;
                }
                if (q > 0)
                    stacks.Add(new Stack(ZallaDexLogin.PlayerProfile.ItemList.getKeyAt(i), q));
            }
        }

        sizeChecked = true;
    }
}
