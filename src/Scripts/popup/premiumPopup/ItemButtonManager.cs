using UnityEngine;

// The buttons of an item card: one per EquipItemManager.ItemState (Sale, NotSale, UnEquipped, Equip); only the state's one shows.
public class ItemButtonManager : MonoBehaviour
{
    public GameObject[] stateBtns = new GameObject[4];

    public void setBtnState(EquipItemManager.ItemState state)
    {
        // Index i is compared with the enum's int value, so the array order must follow the enum.
        // A state beyond the array length shows no button.
        for (int i = 0; i < stateBtns.Length; i++) stateBtns[i].SetActive(i == (int)state);
    }
}
