/*
 * Shows a date invitation for character index bIdx. It reads row bIdx of the datepopup XML, places
 * that character wearing the row's hanbok at chPos, and fills the three texts. goBtnClick hands
 * the stored index to DateManager.startBIdx and moves to the date scene from myroom.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;
using SimpleJSON;

public class datePopup : mLayer
{
    const string commonDataPath = "xml/data/popup/";

    public Transform chPos;
    public CharacterPool ChPool;
    public Text mentText;
    public Text boxTagText;
    public Text boxMentText;

    int curBIdx = 0;

    public class datePopupData
    {
        public string Boyment = string.Empty;
        public string BoxTagMent = string.Empty;
        public string BoxMent = string.Empty;
        public string hanbokItemID = string.Empty;
    };

    public void setDatePopup(int bIdx)
    {
        curBIdx = bIdx;
        List<datePopupData> dataList = XmlParser.Read<datePopupData>( commonDataPath +"datepopup_data");
        // bIdx must be a valid row index, or the list indexer throws.
        datePopupData sdata = dataList[bIdx];

        // Releasing every pooled character first keeps only one on screen when the popup is set up
        // again.
        ChPool.UnUseAllCharacter();
        Character ch = ChPool.UseCharacter(chPos, Singleton<CharacterManager>.Instance.getChIdx(bIdx));
        
        Singleton<CharacterManager>.Instance.lookChange(ch, sdata.hanbokItemID);

        mentText.text = sdata.Boyment;
        boxTagText.text = sdata.BoxTagMent;
        boxMentText.text = sdata.BoxMent;
    }

    public void goBtnClick()
    {
        // curBIdx holds the index from the last setDatePopup call, or 0 if it was never called.
        DateManager.startBIdx = curBIdx;
        BCSceneManager.Instance.Action(BCSceneManager.ACTION.ACTION_INSERT, SceneList.myroom.ToString(), SceneList.date.ToString());
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
    }
}
