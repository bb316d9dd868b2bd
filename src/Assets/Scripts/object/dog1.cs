/*
 * Maps face numbers onto two body images for a character with a separate face layer. Numbers 1 and
 * 5 show body 1 or body 2 with the face hidden. Any other number shows body 1 with face number
 * minus one, e.g. 3 loads face 2.
 */
using UnityEngine;

public class dog1 : Character {

    public override void setFace(int fNumber)
    {
        string imageName = string.Empty;

        if (fNumber == 1)//dog_body_1
        {
            imageName = "dog_body_1";
            partsTable[PartsName.face.ToString()].gameObject.SetActive(false);
        }
        else if (fNumber == 5)//dog_body_2
        {
            imageName = "dog_body_2";
            partsTable[PartsName.face.ToString()].gameObject.SetActive(false);
        }
        else
        {
            base.setFace(fNumber - 1);
            imageName = "dog_body_1";
            partsTable[PartsName.face.ToString()].gameObject.SetActive(true);
        }

        // The body sprite is then loaded from the bundle or the body folder and reset to its
        // native size.
        if (partsTable.ContainsKey(PartsName.body.ToString()))
        {
            if (UseAssetBundle)
            {
                partsTable[PartsName.body.ToString()].overrideSprite = loadBundleImage(imageName);
            }
            else
            {
                string imgPath = string.Format("{0}{1}",
                                                getSubPath(PartsName.body.ToString()),
                                                imageName);
                partsTable[PartsName.body.ToString()].overrideSprite = loadImage(imgPath);
            }
            partsTable[PartsName.body.ToString()].SetNativeSize();//기본 사이즈로 초기화
        }

    }
}
