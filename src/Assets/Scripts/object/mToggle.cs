using UnityEngine;

// One tab of an mToggleGroup; a toggle turned off (ToggleOff) cannot be selected.
public class mToggle : MonoBehaviour
{
    public GameObject onObj;
    public bool isEnable = true;
    public bool isOn { get; private set; }

    public void setOn(bool on)
    {
        isOn = on;
        if (onObj != null) onObj.SetActive(on);
    }

    public void ToggleOff()
    {
        isEnable = false;
        setOn(false);
    }

    public void OnClick()
    {
        if (!isEnable) return;
        mToggleGroup group = GetComponentInParent<mToggleGroup>();
        group.selectToggle(group.toggles.IndexOf(this));
    }
}
