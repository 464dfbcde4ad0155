/*
 * Runs the production panel for the building last opened in BuildController. Five buttons each
 * stand for one rarity; selecting one builds a material code, finds its recipe in AlchemyRecipes
 * and shows price, time and owned material. The Make actions check material, warehouse space and
 * coins, then confirm and send a task request. They pay on success and start a countdown that
 * Update refreshes once a second. When it ends, Collect sends the completion request and the
 * produce buttons return. Enabling a busy building goes straight to the countdown, showing the
 * running recipe's product.
 */
using UnityEngine;
using SimpleJSON;

public class Workshop : MonoBehaviour
{
    public static Workshop instance;
    /// <summary>
    /// Five buttons, indexed by rarity 0 to 4.
    /// </summary>
    public WorkshopProduct[] products = new WorkshopProduct[5];
    /// <summary>
    /// Material sprites (0, 1, 2), product sprites (2, 3, 4) and the colours by rarity index all
    /// come from these five templates.
    /// </summary>
    public UISprite[] itemTemplate = new UISprite[5];
    public UILabel workshopName;
    public UILabel price;
    public UILabel duration;
    public UISprite selectedProduct;
    public UILabel workshopStatus;
    public GameObject productSwithcer;
    public GameObject producebuttons;
    public GameObject collectbuttons;
    /// <summary>
    /// Product page for BD08 type buildings, either 0 or 1.
    /// </summary>
    int page;
    WorkshopProduct selected;
    /// <summary>
    /// Material code prefixes by material index; pdtString[m] + rarityString[r] forms a full code,
    /// so material 0 with rarity 2 gives "W001C".
    /// </summary>
    string[] pdtString = new string[5] { "W001", "P101", "W002", "W003", "P102" };
    /// <summary>
    /// Rarity index 0 maps to 'E' and 4 to 'A', the same order Warehouse uses.
    /// </summary>
    string rarityString = "EDCBA";

    /// <summary>
    /// Recipe row for the current selection or running task; Make, OnConfirmMake and OnMake all
    /// read it, so it must not change between them.
    /// </summary>
    int recipesIdx;

    string material; //current preview
    /// <summary>
    /// Quantity chosen in Make, kept for the server request and for the payment after it succeeds.
    /// </summary>
    int multiple;

    /// <summary>
    /// countingDown is true while a task's finish time lies ahead; timer sums frame time toward the
    /// next one-second refresh.
    /// </summary>
    bool countingDown;
    float timer;

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        workshopName.text = TextLocalization.Language.text(BuildController.LastBuilding.type);
        // Cleared so no earlier selection can be produced.
        material = string.Empty;
        page = 0;
        // Only this type offers two pages; page was just reset to 0, so display index 0 is used
        // here.
        if (BuildController.LastBuilding.type == "BD08")
        {
            int displayNum = 0;
            if (page == 1) { displayNum = 2; }
            for (int i = 0; i < 5; i++)
            {
                products[i].mySprite.spriteName = itemTemplate[displayNum].spriteName;
                products[i].mySprite.width = itemTemplate[displayNum].width;
                products[i].mySprite.height = itemTemplate[displayNum].height;
                products[i].material = displayNum;
                // Material 0 yields product template 2 and material 2 yields 3; every button gets
                // the same material and its own rarity.
                products[i].product = (displayNum == 0) ? 2 : 3;
                products[i].rarity = i;
            }
            productSwithcer.SetActive(true);
        }
        else
        {
            for (int i = 0; i < 5; i++)
            {
                products[i].mySprite.spriteName = itemTemplate[1].spriteName;
                products[i].mySprite.width = itemTemplate[1].width;
                products[i].mySprite.height = itemTemplate[1].height;
                // Other buildings have a single page, with material 1 producing template 4.
                products[i].material = 1;
                products[i].product = 4;
                products[i].rarity = i;
            }
            productSwithcer.SetActive(false);
        }
        
        price.text = "--";
        duration.text = "--";
        if (BuildController.LastBuilding.task == 0) //free state
        {
            producebuttons.SetActive(true);
            collectbuttons.SetActive(false);
            selectedProduct.enabled = false;
            workshopStatus.text = string.Empty;
            // No countdown carries over from the last busy workshop.
            countingDown = false;
            timer = 0;
        }
        else //task ongoing
        {
            // A running task is found by its recipe rID; that recipe's item1 code gives the
            // preview's rarity colour and product sprite.
            recipesIdx = GetRecipesIdx(BuildController.LastBuilding.rID);
            if (recipesIdx > -1)
            {
                material = ZallaDexLogin.PlayerProfile.AlchemyRecipes[recipesIdx]["item1"];
                switch (material[4]) //rarity calculation
                {
                    case 'A':
                        selectedProduct.color = itemTemplate[4].color;
                        break;
                    case 'B':
                        selectedProduct.color = itemTemplate[3].color;
                        break;
                    case 'C':
                        selectedProduct.color = itemTemplate[2].color;
                        break;
                    case 'D':
                        selectedProduct.color = itemTemplate[1].color;
                        break;                    
                    case 'E':
                        selectedProduct.color = itemTemplate[0].color;
                        break;
                }
                //product calc
                material = material.Substring(0, 4);
                // Material prefixes 0, 1 and 2 give product templates 2, 4 and 3; any other code
                // leaves 0.
                int product = 0;
                if (material == pdtString[0]) { product = 2; }
                if (material == pdtString[1]) { product = 4; }
                if (material == pdtString[2]) { product = 3; }
                selectedProduct.spriteName = itemTemplate[product].spriteName;
                selectedProduct.width = itemTemplate[product].width;
                selectedProduct.height = itemTemplate[product].height;               
                
                selectedProduct.enabled = true;
            }
            
            // Cleared so the Make actions stay inert while the task runs.
            material = string.Empty;
            StartCountDown();
        }
    }

    public void SelectProduct(WorkshopProduct product)
    {
        selected = product;

        // Builds the code for the pressed button and looks its recipe up by item1.
        material = pdtString[selected.material] + rarityString[selected.rarity];
        recipesIdx = GetRecipesIdx(material);
        // If no recipe matches, the price and time labels keep their previous values, and the
        // material is cleared so the Make buttons stay inert.
        if (recipesIdx > -1)
        {
            price.text = ZallaDexLogin.PlayerProfile.AlchemyRecipes[recipesIdx]["price"].AsInt.ToString("N0");
            duration.text = TextLocalization.Language.duration(ZallaDexLogin.PlayerProfile.AlchemyRecipes[recipesIdx]["sec"].AsInt);
        }
        else
        {
            material = string.Empty;
        }
        
        // While a task runs only the price and time change, and the preview keeps showing the
        // running product.
        if (BuildController.LastBuilding.task == 0) //free instance
        {
            selectedProduct.spriteName = itemTemplate[selected.product].spriteName;
            selectedProduct.height = itemTemplate[selected.product].height;
            selectedProduct.width = itemTemplate[selected.product].width;
            // The preview takes the pressed button's own tint.
            selectedProduct.color = selected.mySprite.color;            

            selectedProduct.enabled = true;

            // The status shows how much of the material the player owns, or a no-material message.
            if (ZallaDexLogin.PlayerProfile.ItemList[material] != null)
            {
                workshopStatus.text = TextLocalization.Language.text("canMake") + "\n  " + (string)ZallaDexLogin.PlayerProfile.ItemList[material];
            }
            else
            {
                workshopStatus.text = TextLocalization.Language.text("noMaterial");
            }
        }
    }

    /// <summary>
    /// Both lookups return the first matching recipe row or -1; this one matches the item1 code and
    /// the next one matches the rID.
    /// </summary>
    int GetRecipesIdx(string material)
    {
        for (int i = 0; i < ZallaDexLogin.PlayerProfile.AlchemyRecipes.Count; i++)
        {
            if ((string)ZallaDexLogin.PlayerProfile.AlchemyRecipes[i]["item1"] == material)
            {
                return i;
            }
        }
        return -1;
    }

    int GetRecipesIdx(int rID)
    {
        for (int i = 0; i < ZallaDexLogin.PlayerProfile.AlchemyRecipes.Count; i++)
        {
            if (ZallaDexLogin.PlayerProfile.AlchemyRecipes[i]["rID"].AsInt == rID)
            {
                return i;
            }
        }
        return -1;
    }

    public void SwitchProducts()
    {
        // Toggles between page 0, material 0 into template 2, and page 1, material 2 into template
        // 3; the current selection is kept.
        page = 1 - page; 
        int displayNum = 0;
        if (page == 1) { displayNum = 2; }
        for (int i = 0; i < 5; i++)
        {
            products[i].mySprite.spriteName = itemTemplate[displayNum].spriteName;
            products[i].mySprite.width = itemTemplate[displayNum].width;
            products[i].mySprite.height = itemTemplate[displayNum].height;
            products[i].material = displayNum;
            products[i].product = (displayNum == 0) ? 2 : 3;
            products[i].rarity = i;
        }
    }

    public void MakeOne()
    {
        // Each Make action needs a selection that has a recipe.
        if (material == string.Empty) { return; }

        // Making one needs only an ItemList entry for the material.
        if (ZallaDexLogin.PlayerProfile.ItemList[material] == null)
        {
            TextEffect.PlayAndForget(TextLocalization.Language.text("notEnoughMat"), 120, new Vector3(0.5f * Screen.width, 0.8f * Screen.height), new TextEffectPackage(new TextColorTween(new Color(1, 1, 1, 0), new Color(1, 0.2f, 0.2f, 1), 3.8f), new TextScaleTween(0.3f, 1f, 3.8f), new TextPositionTween(new Vector3(0, 50), Vector3.zero, 3.8f)), 0.7f, new TextEffectPackage(new TextColorTween(new Color(1, 0.2f, 0.2f, 1), new Color(1, 0.5f, 0.5f, 0), 3)));
        }
        else
        {
            Make(1);
        }
    }

    public void MakeTen()
    {
        if (material == string.Empty) { return; }

        // Making ten needs at least ten units of the material.
        if (ZallaDexLogin.PlayerProfile.ItemList[material] == null || ZallaDexLogin.PlayerProfile.ItemList[material].AsInt < 10)
        {
            TextEffect.PlayAndForget(TextLocalization.Language.text("notEnoughMat"), 120, new Vector3(0.5f * Screen.width, 0.8f * Screen.height), new TextEffectPackage(new TextColorTween(new Color(1, 1, 1, 0), new Color(1, 0.2f, 0.2f, 1), 3.8f), new TextScaleTween(0.3f, 1f, 3.8f), new TextPositionTween(new Vector3(0, 50), Vector3.zero, 3.8f)), 0.7f, new TextEffectPackage(new TextColorTween(new Color(1, 0.2f, 0.2f, 1), new Color(1, 0.5f, 0.5f, 0), 3)));
        }
        else
        {
            Make(10);
        }
    }

    public void MakeAll()
    {
        if (material == string.Empty) { return; }

        if (ZallaDexLogin.PlayerProfile.ItemList[material] == null)
        {
            TextEffect.PlayAndForget(TextLocalization.Language.text("notEnoughMat"), 120, new Vector3(0.5f * Screen.width, 0.8f * Screen.height), new TextEffectPackage(new TextColorTween(new Color(1, 1, 1, 0), new Color(1, 0.2f, 0.2f, 1), 3.8f), new TextScaleTween(0.3f, 1f, 3.8f), new TextPositionTween(new Vector3(0, 50), Vector3.zero, 3.8f)), 0.7f, new TextEffectPackage(new TextColorTween(new Color(1, 0.2f, 0.2f, 1), new Color(1, 0.5f, 0.5f, 0), 3)));
        }
        else
        {
            // The whole owned quantity becomes the batch size.
            Make(ZallaDexLogin.PlayerProfile.ItemList[material].AsInt);
        }
    }

    void Make(int qty)
    {
        // Warehouse capacity is checked before cost. Production is blocked once every slot holds
        // a stack.
        if (Warehouse.isFull)
        {
            TextEffect.PlayAndForget(TextLocalization.Language.text("warehouseFull"), 120, new Vector3(0.5f * Screen.width, 0.8f * Screen.height), new TextEffectPackage(new TextColorTween(new Color(1, 1, 1, 0), new Color(1, 0.2f, 0.2f, 1), 3.8f), new TextScaleTween(0.3f, 1f, 3.8f), new TextPositionTween(new Vector3(0, 50), Vector3.zero, 3.8f)), 0.7f, new TextEffectPackage(new TextColorTween(new Color(1, 0.2f, 0.2f, 1), new Color(1, 0.5f, 0.5f, 0), 3)));
            return;
        }
        // The cost is the recipe price times the quantity: a price of 50 with 10 units asks for
        // 500 coins.
        if (!SaveData.canAfford(new ItemCost(InGameCurrency.coin, ZallaDexLogin.PlayerProfile.AlchemyRecipes[recipesIdx]["price"].AsInt * qty)))
        {
            TextEffect.PlayAndForget(TextLocalization.Language.text("cannotAfford"), 120, new Vector3(0.5f * Screen.width, 0.8f * Screen.height), new TextEffectPackage(new TextColorTween(new Color(1, 1, 1, 0), new Color(1, 0.2f, 0.2f, 1), 3.8f), new TextScaleTween(0.3f, 1f, 3.8f), new TextPositionTween(new Vector3(0, 50), Vector3.zero, 3.8f)), 0.7f, new TextEffectPackage(new TextColorTween(new Color(1, 0.2f, 0.2f, 1), new Color(1, 0.5f, 0.5f, 0), 3)));
        }
        else
        {
            multiple = qty;
            ConfirmationWindow.Create(TextLocalization.Language.text("confirmProduce"), OnConfirmMake);
        }
    }

    void OnConfirmMake(bool result)
    {
        if (!result) { return; }

        Loading.Show();
        // The request carries the building id, the recipe's rID and the quantity; the reply goes
        // to OnMake.
        ZallaDexLogin.PlayerProfile.buildQuery(new ZallaDexLogin.BuildQuery(ZallaDexLogin.BuildAction.task, BuildController.LastBuilding.id, ZallaDexLogin.PlayerProfile.AlchemyRecipes[recipesIdx]["rID"], multiple), new ZallaDexLogin.ZallaDexProfileCallback(OnMake));
    }

    void OnMake(string error, string message)
    {
        Loading.Hide();
        if (error != null) { return; }
        // Coins are deducted locally only after the server accepts the task, and the stacks are
        // rebuilt before the countdown starts.
        SaveData.pay(new ItemCost(InGameCurrency.coin, ZallaDexLogin.PlayerProfile.AlchemyRecipes[recipesIdx]["price"].AsInt * multiple));
        Warehouse.UpdateSize();
        StartCountDown();
    }

    void StartCountDown()
    {           
        countingDown = true;
        producebuttons.SetActive(false);
        collectbuttons.SetActive(true);

        // Seconds left are taskFinish minus server time; a time already reached ends the countdown
        // at once, so Collect works.
        double time = (BuildController.LastBuilding.taskFinish - ZallaDexLogin.PlayerProfile.ServerTime).TotalSeconds;
        if (time <= 0)
        {
            countingDown = false;
            workshopStatus.text = TextLocalization.Language.text("produceComplete");
        }
        else
        {
            // Fractional seconds are truncated, so 125.7 shows as 125.
            workshopStatus.text = TextLocalization.Language.text("timeLeft") + "\n " + TextLocalization.Language.timer((int)time);
        }
        // Reset so Update waits a full second before the next refresh.
        timer = 0;
    }

    void Update()
    {
        if (!countingDown) { return; }
        // Frame time is summed until a second has passed; the time left is then recomputed from
        // taskFinish rather than counted down locally.
        if (timer < 1f)
        {
            timer += Time.deltaTime;
            return;
        }
        timer = 0;

        double time = (BuildController.LastBuilding.taskFinish - ZallaDexLogin.PlayerProfile.ServerTime).TotalSeconds;
        if (time <= 0)
        {
            countingDown = false;
            workshopStatus.text = TextLocalization.Language.text("produceComplete");
        }
        else
        {
            workshopStatus.text = TextLocalization.Language.text("timeLeft") + "\n " + TextLocalization.Language.timer((int)time);
        }
    }

    public void Collect()
    {
        // Collecting is refused while the countdown runs.
        if (countingDown) { return; }
        Loading.Show();
        // Sends a comtask request for this building; the reply goes to OnCollect.
        ZallaDexLogin.PlayerProfile.buildQuery(new ZallaDexLogin.BuildQuery(ZallaDexLogin.BuildAction.comtask, BuildController.LastBuilding.id, 0), new ZallaDexLogin.ZallaDexProfileCallback(OnCollect));
    }

    void OnCollect(string error, string message)
    {
        Loading.Hide();
        if (error != null) { return; }
        Warehouse.UpdateSize();

        selectedProduct.enabled = false;
        workshopStatus.text = string.Empty;

        // The reply is JSON with the produced count and item code; a zero count shows no message.
        JSONClass result = (JSONClass)JSONNode.Parse(message);
        int amount = result["count"].AsInt;
        string item = result["item"];

        collectbuttons.SetActive(false);
        // The panel returns to its produce state.
        producebuttons.SetActive(true);

        if (amount > 0) { TextEffect.PlayOnQueueAndForget(TextLocalization.Language.text(new string[] { "getItem", item }), 120, new Vector3(0.5f * Screen.width, 0.8f * Screen.height), new TextEffectPackage(new TextColorTween(new Color(1, 1, 1, 0), new Color(1, 0.2f, 0.2f, 1), 3.8f), new TextScaleTween(0.3f, 1f, 3.8f), new TextPositionTween(new Vector3(0, 50), Vector3.zero, 3.8f)), 0.7f, new TextEffectPackage(new TextColorTween(new Color(1, 0.2f, 0.2f, 1), new Color(1, 0.5f, 0.5f, 0), 3))); }
    }

    public void Upgrade()
    {
        // Upgrading is handed to BuildController.OpenGeneric.
        BuildController.instance.OpenGeneric();
    }
}
