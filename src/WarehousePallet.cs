/*
 * Draws one warehouse slot in one of three states: locked with no pallet, an empty pallet, or a
 * pallet holding an item tinted by rarity. Holding it down shows a tooltip for its stack, and
 * releasing it selects it in the Warehouse.
 */
using UnityEngine;

public class WarehousePallet : MonoBehaviour
{
    public UISprite mySprite;
    public UISprite itemSprite;

    bool active;
    /// <summary>
    /// Slot index within the current page, passed to Warehouse.GetStack.
    /// </summary>
    int idx;

    public void ShowItem(UISprite item, UISprite rarity, int _idx)
    {
        itemSprite.spriteName = item.spriteName;
        itemSprite.width = item.width;
        itemSprite.height = item.height;
        // The tint comes from the rarity template's colour, not the item template's.
        itemSprite.color = rarity.color;
        idx = _idx;

        mySprite.enabled = true;
        itemSprite.enabled = true;
        active = true;
    }

    public void HideItem()
    {
        mySprite.enabled = true;
        itemSprite.enabled = false;
        active = false;
    }

    public void HidePallet()
    {
        mySprite.enabled = false;
        itemSprite.enabled = false;
        active = false;
    }

    void OnPress(bool pressed)
    {
        // Locked and empty slots ignore presses.
        if (!active) { return; }
        if (pressed)
        {
            UITooltip.ShowText(TextLocalization.Language.text(Warehouse.GetStack(idx).item)  + "\n" + TextLocalization.Language.text("qty") + Warehouse.GetStack(idx).qty + "\n" +  TextLocalization.Language.text("uprice") + (string)ZallaDexLogin.PlayerProfile.PriceList[Warehouse.GetStack(idx).item]);
        }
        else
        {
            DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Click");
            Warehouse.instance.Select(idx);
        }
    }
}
