/*
 * Shows the premium packages, with a checkbox whose state is stored in DailyCheckBoxs under
 * checkID. Awake initialises each package and hooks its update callback; when an update finds
 * every package sold out, the popup ends itself. The checkbox is loaded when the layer starts and
 * written back when it ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class premiumPopUp : mLayer
{
    private const string commonDataPath = "xml/data/premium/";

    public packageItem[] items;
    public Toggle checkBox;
    public string checkID = string.Empty;

    void Init()
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].isInit == false)
            {
                items[i].init();
                // Only packages set up here get this callback; packages initialised by
                // isAllSoldOut do not.
                items[i].onItemBtnUpdate = delegate () { OnItemUpdate(); };
            }
        }
    }

    void Awake()
    {
        Init();
    }

    /// <summary>
    /// Initialises any package that is not yet set up, then reports true only if every package is
    /// sold out; an empty items array gives true.
    /// </summary>
    public bool isAllSoldOut
    {
        get
        {
            bool allSold = true;
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].isInit == false)
                {
                    items[i].init();
                }

                if (items[i].isSoldOut == false)
                {
                    allSold = false;
                }
            }

            return allSold;
        }
    }

    public bool isBoxChecked
    {
        get
        {
            // False whenever checkID is empty, before any lookup.
            return checkID != string.Empty && Singleton<DataTable>.Instance.DailyCheckBoxs.ContainsItem(checkID);
        }
    }

    public override void StartLayer()
    {
        if (checkBox != null)
        {
            checkBox.isOn = Singleton<DataTable>.Instance.DailyCheckBoxs.ContainsItem(checkID);
        }
        base.StartLayer();
    }

    public override void EndLayer()
    {
        // Saves the toggle: a checked box adds checkID, and an unchecked box removes it.
        if (checkBox != null)
        {
            if (checkBox.isOn == true)
            {
                Singleton<DataTable>.Instance.DailyCheckBoxs.addItem(checkID);
            }
            else
            {
                Singleton<DataTable>.Instance.DailyCheckBoxs.RemoveItem(checkID);
            }
        }

        base.EndLayer();
    }

    void OnItemUpdate()
    {
        // Called after a package updates its state; when everything is bought, the popup ends
        // through EndLayer, which also saves the checkbox.
        if (isAllSoldOut)
        {
            EndLayer();
        }
    }

    public void OnToggleChange(bool value)
    {
        Singleton<baseObj>.Instance.playBtnSound(BtnSoundType.button);
    }
}
