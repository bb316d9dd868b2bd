/*
 * After a look list is applied, hides the acc part when the list has a body item, then shows every
 * listed part.
 */
using UnityEngine;
using System.Collections.Generic;

public class b1Character:BlueCharacter {

    public override void setPartImage(List<CharacterManager.LookItemMetaData> lookList)
    {
        base.setPartImage(lookList);

        bool isFoundAcc = false;    //b1_acc는 b1에만 착용된 특수 SET 네커치프용임.
        for (int i = 0; i < lookList.Count; i++)
        {
            Character.PartsName pName = (Character.PartsName)System.Enum.Parse(typeof(Character.PartsName), lookList[i].PartsName);
            switch (pName)
            {
                case Character.PartsName.body:
                    // An acc item later in the list is shown again by the activation below, so acc
                    // ends up hidden only when the list has a body item and no acc item.
                    if (isFoundAcc == false) partsTable[Character.PartsName.acc.ToString()].gameObject.SetActive(false);
                    break;
                case Character.PartsName.acc:
                    isFoundAcc = true;
                    break;

            }
            partsTable[lookList[i].PartsName].gameObject.SetActive(true);
        }

    }

}
