/*
 * Shows the dialog for buying a locked chapter. Activate opens it through the base dialog, stores
 * the chapter data and builds both labels from that chapter's unlock chapter number and price.
 * Deactivate closes it and plays the select sound when the shared resource object exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class BelviriaBuyChapterDialog : BelviriaCustomDialog {
    public Button buyBtn;
    public Button closeBtn;
    public Text dialogText;
    public Text buyBtnText;

    private BelviriaChapterData curChapterData;

    public void Activate(BelviriaChapterData chapterData)
    {
        base.Activate();
        curChapterData = chapterData;

        SetDialogText("Unlock this Chapter by finishing all levels in Chapter " + curChapterData.chapterToUnlock);
        // The price is wrapped in a rich-text color tag, so the button's Text component needs rich
        // text enabled or the tag shows as plain characters.
        SetBuyBtnText("Buy this Chapter for <color='#FAFFA6FF'>" + curChapterData.price + " Coins</color>");
    }

    public void ShowBuyBtn(bool cond)
    {
        buyBtn.gameObject.SetActive(cond);
    }

    public void SetDialogText(string text)
    {
        dialogText.text = text;
    }

    public void SetBuyBtnText(string text)
    {
        buyBtnText.text = text;
    }

    public override void Deactivate()
    {
        base.Deactivate();
        if(BelviriaResource.instance != null) {
            BelviriaResource.instance.PlaySelectSFX();
        }
    }
}
