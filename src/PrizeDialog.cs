/*
 * Shows prize dialogs. The single-item OpenPrizeDialog closes any open win window, optionally
 * grants the item, instantiates the GetPrizeDialog prefab and fills its icon and amount text. The
 * list overload hands a copy of the items to a new PrizeSeq object, which shows them one at a time
 * and waits for each dialog to be destroyed before opening the next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PrizeDialog : MonoBehaviour
{
    public PrizeConfigIcons icons;
    public SpriteRenderer iconPrize;
    public TextMesh countPrizeText;
    /// <summary>
    /// Invoked from OnDestroy, which is how PrizeSeq learns a dialog has closed.
    /// </summary>
    public Action OnCloseWindow;
    public static PrizeDialog OpenPrizeDialog(ProductItem item, bool get = true)
    {
        var window = FindObjectOfType<win>();

        if (window != null)
        {
            window.CloseWindow();
        }

        PrizeDialog dialog = null;

        if (item != null)
        {
            if (get)
            {
                // The grant happens before the dialog is built, so the reward is applied even when
                // the dialog is then destroyed for lacking an icon.
                item.Get();
            }

            var prefab = Resources.Load<GameObject>("GetPrizeDialog");

            dialog = Instantiate(prefab).GetComponent<PrizeDialog>();

            var icon = dialog.icons.GetSpriteByType(item.type);

            dialog.iconPrize.sprite = icon;
            // Positive amounts are grouped with spaces, and Trim removes the leading spaces left
            // by unused digit places, so 1000 shows as "1 000". Otherwise textItem is shown.
            dialog.countPrizeText.text = item.intParam > 0 ? item.intParam.ToString("### ### ##0").Trim() : (item.textItem!=string.Empty?item.textItem:string.Empty);

            if (icon == null)
            {
                // Destroy takes effect at the end of the frame, so the caller still receives the
                // dialog and can attach OnCloseWindow, which then fires on destruction.
                Destroy(dialog.gameObject);
            }
           
        }
        return dialog;
    }

    void OnDestroy() {
        if (this.OnCloseWindow != null) {
            this.OnCloseWindow();
        }
    }



    public static void OpenPrizeDialog(List<ProductItem> items, bool get = false)
    {
        var seq = PrizeSeq.Create();

        // Passes a copy, so the removals PrizeSeq makes as items are shown do not change the
        // caller's list.
        seq.SetSeq(new List<ProductItem>(items),get);
    }
}

public class PrizeSeq:MonoBehaviour
{
    bool wait;

    public List<ProductItem> items;
    public static PrizeSeq Create()
    {
        GameObject sequecne = new GameObject("Seq");
        return sequecne.AddComponent<PrizeSeq>();
    }

    public void SetSeq(List<ProductItem> items,bool get)
    {
        this.items = items;
        StartCoroutine(Seq(items,get));
    }

    IEnumerator Seq(List<ProductItem> items, bool get)
    {

        // wait becomes true when the current dialog is gone, or right away when no dialog was
        // created.
        wait = false;
        while (items.Count>0)
        {
            var item = items[0];
            
            var dialog = PrizeDialog.OpenPrizeDialog(item, get);

            // A null item yields no dialog, so the loop moves on without waiting.
            wait = dialog == null ? true : false;
            if (dialog != null)
            {
                dialog.OnCloseWindow += () => { wait = true; };

            }

            yield return new WaitUntil(()=>wait==true);

            
            // The item is removed only after its dialog has closed, so items[0] is always the one
            // being shown.
            items.RemoveAt(0);
        }
        wait = false;
        // Removes the helper GameObject once every item has been shown.
        Destroy(gameObject);
    }
}
