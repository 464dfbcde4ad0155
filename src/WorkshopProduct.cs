/*
 * Product button: on release it plays a click and passes itself to Workshop.SelectProduct, which
 * reads its indexes.
 */
using UnityEngine;

public class WorkshopProduct : MonoBehaviour
{
    public UISprite mySprite;
    public int material;
    public int product;
    public int rarity;

    void OnPress(bool pressed)
    {
        if (pressed) { return; }
        DarkTonic.MasterAudio.MasterAudio.PlaySoundAndForget("Click");
        Workshop.instance.SelectProduct(this);
    }
}
