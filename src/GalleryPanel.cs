/*
 * Fills a scrolling gallery page with the breeds of one star level. SetPanel stores the level,
 * assigns breeds to the slots through OnEnable and refreshes every slot. It then folds the clip
 * offset into the panel position, which resets the scroll.
 */
using UnityEngine;

public class GalleryPanel : MonoBehaviour, IRadioSwitch {
    public UIPanel myPanel;
    int star;
    public GallerySheep[] sheeps = new GallerySheep[16];
    public void SetPanel(int idx)
    {
        star = idx;
        OnEnable();
        for (int i = 0; i < sheeps.Length; i++)
        {
            sheeps[i].Refresh();
        }
        myPanel.cachedTransform.localPosition += new Vector3(myPanel.clipOffset.x, myPanel.clipOffset.y, 0);
        myPanel.clipOffset = Vector2.zero;
    }
    void OnEnable()
    {
            for (int i = 0; i < sheeps.Length; i++)
            {
                // Slots beyond the level's breed count are hidden; SetBreed reactivates a slot
                // when it is reused.
                if (ShephardConfig.BreedList[star].Count > i)
                {
                    sheeps[i].SetBreed(ShephardConfig.BreedList[star][i]);
                }
                else
                {
                    sheeps[i].gameObject.SetActive(false);
                }
            }
    }
}
