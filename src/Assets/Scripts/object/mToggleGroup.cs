using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

// Tabs (its toggles are children of it): selecting one turns it on, the others off, and raises onChange with its index.
public class mToggleGroup : MonoBehaviour
{
    public List<mToggle> toggles = new List<mToggle>();
    public UnityEvent<int> onChange = new UnityEvent<int>();

    private int activeIdx = -1;

    public int getActiveToggleIdx()
    {
        return activeIdx;
    }

    public void selectToggle(int idx)
    {
        activeIdx = idx;
        for (int i = 0; i < toggles.Count; i++) toggles[i].setOn(i == idx);
        onChange.Invoke(idx);
    }
}
