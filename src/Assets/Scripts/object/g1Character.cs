/*
 * Adds outfit rules to a character's look. A set outfit hides the top, bottom and both accessories
 * and resets the face to basicFace. A top or bottom hides the set, and the two accessory slots
 * exclude each other. A look list with hair but no backhair hides the back hair. Face 2 is drawn
 * from basicFace while the chosen face set is kept.
 */
using System.Collections.Generic;

public class g1Character : BlueCharacter
{
    public string basicFace = string.Empty;

    public override void setPartImage(List<CharacterManager.LookItemMetaData> lookList)
    {
        base.setPartImage(lookList);

        for (int i = 0; i < lookList.Count; i++)
        {
            Character.PartsName pName = (Character.PartsName)System.Enum.Parse(typeof(Character.PartsName), lookList[i].PartsName);

            if (pName == Character.PartsName.hair)
            {
                // Scans the whole list for backhair each time a hair item appears.
                bool isFoundBackhair = false;
                for (int j = 0; j < lookList.Count; j++)
                {
                    Character.PartsName pName2 = (Character.PartsName)System.Enum.Parse(typeof(Character.PartsName), lookList[j].PartsName);
                    if (pName2 == Character.PartsName.backhair)
                    {
                        isFoundBackhair = true;
                    }
                }

                if (isFoundBackhair == false)  partsTable[Character.PartsName.backhair.ToString()].gameObject.SetActive(false);
                       

            }
        }
    }

    public override void setPartImage(string parts, string imageName)
    {
        base.setPartImage(parts, imageName);

        PartsName pName = (PartsName)System.Enum.Parse(typeof(PartsName), parts);
        switch (pName)
        {
            case PartsName.acc:
                partsTable[Character.PartsName.acc2.ToString()].gameObject.SetActive(false);
                break;
            case PartsName.acc2:
                partsTable[Character.PartsName.acc.ToString()].gameObject.SetActive(false);
                break;
            case PartsName.top:
                partsTable[Character.PartsName.bottom.ToString()].gameObject.SetActive(true);
                partsTable[Character.PartsName.set.ToString()].gameObject.SetActive(false);
                break;
            case PartsName.bottom:
                partsTable[Character.PartsName.top.ToString()].gameObject.SetActive(true);
                partsTable[Character.PartsName.set.ToString()].gameObject.SetActive(false);
                break;
            case PartsName.set:
                partsTable[Character.PartsName.top.ToString()].gameObject.SetActive(false);
                partsTable[Character.PartsName.bottom.ToString()].gameObject.SetActive(false);
                partsTable[Character.PartsName.acc.ToString()].gameObject.SetActive(false);
                partsTable[Character.PartsName.acc2.ToString()].gameObject.SetActive(false);
                // Calls the base version directly so the face change skips this override's slot
                // switch and activation step.
                base.setPartImage(PartsName.face.ToString(), basicFace);
                break;
        }
        // The part just set is made visible after its counterparts are hidden.
        partsTable[parts].gameObject.SetActive(true);

    }

    public override void setFace(int fNumber)
    {
        if (fNumber == 2)//freez일 때
        {
            // Swaps faceSet only for the base call, so other face numbers still use the chosen
            // set.
            string temp = faceSet;
            faceSet = basicFace;
            base.setFace(fNumber);
            faceSet = temp;
        }
        else
        {
            base.setFace(fNumber);
        }
    }
}
