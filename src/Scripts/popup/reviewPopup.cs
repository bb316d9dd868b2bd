/*
 * Asks the player for a review. setReviewPopup takes record idx from the review_data XML and shows
 * its message with a pooled character dressed in the record's item. The review button marks the
 * review as done, opens a fixed external page and closes the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine.UI;

public class reviewPopup : mLayer
{
    private const string commonDataPath = "xml/data/popup/"; // xml/data/popup/review_data.xml

    // Xml에서 뽑아쓰는 경우
    #region Data
    public class ReviewPopupData
    {
        public int chIdx;
        public string ment = string.Empty;
        public string wearItemID = string.Empty;
    }
    #endregion

    ReviewPopupData _data;
    public Transform chPos;
    public CharacterPool ChPool;
    public Text mentText;
    public Text rewardText;

    public void setReviewPopup(int idx)
    {
        List<ReviewPopupData> XmlRawData = XmlParser.Read<ReviewPopupData>(commonDataPath + "review_data");
        // If the list is null or idx is out of range, _data keeps its previous value, so the popup
        // shows the last record, or nothing if none was ever loaded.
        if (XmlRawData != null && idx < XmlRawData.Count)
        {
            _data = XmlRawData[idx];
        }

        if (_data != null)
        {
            int chIdx = _data.chIdx;
            string ment = _data.ment;
            string itemID = _data.wearItemID;

            mentText.text = ment;
            Character ch = ChPool.UseCharacter(chPos, chIdx);
            // Puts the record's item on the character through CharacterManager.
            Singleton<CharacterManager>.Instance.lookChange(ch, itemID);
        }
    }

    public void goReviewBtnClick()
    {
        // The flag is set before the page opens.
        Singleton<DataTable>.Instance.IsCompleteReview.data = true;
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
        Application.OpenURL("https://game.example/share");
        EndLayer();
    }
}
