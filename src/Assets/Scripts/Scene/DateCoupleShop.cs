/*
 * Drives the date couple-look shop. Selecting a boy runs a hide, swap and appear animation with UI
 * input blocked, then shows his line in a bubble. The preview lock state tints both characters,
 * opens or closes a door animation, and restarts or stops the effect objects. Buying an item adds
 * a confirmation popup on top of the base purchase handling.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Data신호는 시간 순서대로 배너,커플룩,서포팅룩
/// </summary>
public class DateCoupleShop :CoupleItem{

    public int BIdx;
    public Color DisableColor;
    public Color EnableColor;

    public Animator doorAnim;
    public Animator characterAnim;

    enum DoorState
    {
        close,open
    }

    public GameObject[] Effects;
    public MentBubble bubble;

    public GraphicRaycaster UIRaycaster;

    private bool startMute = true;
    private bool isStart = true;
    #region 커플룩
    public override void setItemPreviewLock(bool isOpen)
    {
        base.setItemPreviewLock(isOpen);

        if (ch_g != null && ch_b != null)
        {
            Color color = !isOpen ? DisableColor : EnableColor;
            ch_g.setColor(color);
            ch_b.setColor(color);
        }

        if (doorAnim != null)
        {
            // The door animator reads 0 for closed and 1 for open, following the enum order.
            DoorState state = (isOpen == false) ? DoorState.close : DoorState.open;
            doorAnim.SetInteger("doorState", (int)state);
        }

        if (isOpen)
        {
            for (int i = 0; i < Effects.Length; i++)
            {
                // Turning each effect off and on again restarts it even if it was already active.
                Effects[i].SetActive(false);
                Effects[i].SetActive(true);
            }
            AudioController.Play("change");
        }
        else
        {
            for (int i = 0; i < Effects.Length; i++)
            {
                Effects[i].SetActive(false);
            }
        }
        

    }

    public override void setCoupleItem(int boyIdx)
    {
        this.BIdx = boyIdx;
        StartCoroutine(setCoupleItem_process(boyIdx));

        // The first selection is silent; each later one plays the button sound.
        if (startMute == false)
            Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
        else
            startMute = false;
    }

    IEnumerator setCoupleItem_process(int boyIdx)
    {
        // Raycasts stay off until the coroutine ends, so taps cannot start a second swap
        // mid-animation.
        UIRaycaster.enabled = false;
        for (int i = 0; i < Effects.Length; i++)
        {
            Effects[i].SetActive(false);
        }

        // The very first swap skips both animations and their waits.
        if (isStart == false)
        {
            characterAnim.SetTrigger("hide");
            yield return new WaitForSeconds(commonMethod.GetAnimationClip(characterAnim, "data_character_hide").length);
        }

        base.setCoupleItem(boyIdx);

        // Indexes the couple-look table by the same boy index, so it must hold an entry for every
        // selectable boy.
        ShopManager.CoupleLookMetaData coupleItem = ShopManager.Instance.coupleLookMetaData[boyIdx];
        bubble.setMent(coupleItem.field.boyMent);

        if (isStart == false)
        {
            characterAnim.SetTrigger("appear");
            yield return new WaitForSeconds(commonMethod.GetAnimationClip(characterAnim, "data_character_appear").length);
        }

        UIRaycaster.enabled = true;
        isStart = false;
    }

    protected override void OnItemBuy(string ItemID)
    {
        base.OnItemBuy(ItemID);
        MasterPopUpManager.Instance.waitPopUp(MasterPopUpManager.Instance.setOkPopup("특별하게 마실가기가 오픈되었습니다.", null), null);
    }

    #endregion
}
