/*
 * Lets the player enter a family name and a given name, prefilled from the saved values and capped
 * at 3 and 7 characters. A confirmation dialog saves both to DataTable and then ends the layer.
 */
using UnityEngine;
using UnityEngine.UI;

public class insertNamePopup : mLayer
{
    public InputField lastNameInput;
    public InputField NameInput;

    // Use this for initialization
    void Start()
    {
        // Prefills only when both names are already saved; otherwise the fields start empty.
        if (Singleton<DataTable>.Instance.LastName.data != string.Empty && Singleton<DataTable>.Instance.UserName.data != string.Empty)
        {
            lastNameInput.text = Singleton<DataTable>.Instance.LastName.data;
            NameInput.text = Singleton<DataTable>.Instance.UserName.data;
        }
    }

    public void setInserNamePopup(UnityEngine.Events.UnityAction OnClose = null)
    {
        // Keeps the callback in the layer's _OnClose.
        _OnClose = OnClose;
    }

    public void okBtnClick()
    {
        string lastName = lastNameInput.text;
        string Name = NameInput.text;

        // If either field is empty, an error popup opens and nothing is saved.
        if (lastName == string.Empty || Name == string.Empty)
        {
            Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkPopup("성, 이름 모두 입력해 주세요!"));
        }
        else
        {
            string str = string.Format("'{0} {1}' 이 이름으로 할까요?", lastName, Name);
            // The names are saved only in the OK callback, so cancelling leaves the stored names
            // unchanged.
            Singleton<MasterPopUpManager>.Instance.openPopUp(Singleton<MasterPopUpManager>.Instance.setOkCancelPopup(delegate ()
            {
                Singleton<DataTable>.Instance.LastName.data = lastName;
                Singleton<DataTable>.Instance.UserName.data = Name;
                EndLayer();
            }, str));
        }

        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
    }

    #region Inputfield Control

    public void OnLastNameChange(string input)
    {
        if (input.Length > 3)
        {
            // Truncates longer input; for example a 4-character entry is cut to its first 3
            // characters.
            lastNameInput.text = input.Substring(0, 3);
        }
    }

    public void OnNameChange(string input)
    {
        if (input.Length > 7)
        {
            // Same rule for the given name, with a limit of 7 characters.
            NameInput.text = input.Substring(0, 7);
        }
    }

    #endregion
}
