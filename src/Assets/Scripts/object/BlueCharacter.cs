/*
 * Composes a layered character sprite from per-part Image objects. At Awake the parts are indexed
 * by GameObject name and default images are applied; later calls swap a part's sprite, a face
 * number or the tint of every part. Sprites come either from the asset bundle named bundleName,
 * looked up by image name, or from Resources under character/<folder>/<part>/, where chIdx picks
 * the folder. BlueCharacter adds switching a whole outfit between two equip tables through
 * CharacterManager, and subclasses override part and face setting with their own rules.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class BlueCharacter : Character {
    public enum G1ItemSlot
    {
        hair, top, bottom, acc, face, set
    }
    public enum BItemSlot
    {
        set
    }
    public bool isHanbok = false;
    /// <summary>
    /// Acts only on a change, so repeating the current value reloads nothing; isHanbok starts
    /// false, so a first setHanbok(false) does nothing.
    /// </summary>
    public void setHanbok(bool hanbok)
    {
        if (isHanbok != hanbok)
        {
            isHanbok = hanbok;
            _setHanbok(hanbok);
        }
    }
    private void _setHanbok(bool hanbok)
    {
        string[] imageNames = null;
        if (hanbok)
        {
            // Picks this character's row, indexed by chIdx, from the hanbok or the daily equip
            // table and hands each image name to CharacterManager.lookChange.
            imageNames = DataTable.Instance.EquipTableHanbok[this.chIdx];
        }
        else
        {
            imageNames = DataTable.Instance.EquipTableDaily[this.chIdx];
        }
        for (int i = 0; i < imageNames.Length; i++)
        {
            CharacterManager.Instance.lookChange(this, imageNames[i]);
        }
    }
}

public class Character : MonoBehaviour
{
    public enum PartsName
    {
        body,
        hair,
        backhair,
        top,
        bottom,
        set,
        acc,
        acc2,
        face,
        eyebrow
    }
    protected const string commonPath = "character/";

    public bool UseAssetBundle;
    public string bundleName = string.Empty;

    public int chIdx;

    /// <summary>
    /// Indexed by chIdx, e.g. chIdx 1 is "b1"; used as the Resources folder and as the eyebrow name
    /// prefix.
    /// </summary>
    protected string[] folders ={
                         "g1","b1","b2","b3",
                         "b4","b5","g2","g3","dog1","b6","g4","sil"
                     };

    public string faceSet = string.Empty;//현재 얼굴세트

    /// <summary>
    /// 시작시 기본 이미지를 입력해준다.
    /// </summary>
    public Image[] parts;
    /// <summary>
    /// Parallel to parts: entry i is the default image for parts[i], and an empty entry leaves that
    /// part alone.
    /// </summary>
    public string[] defaultImgNames;

    void Awake()
    {
        InitParts();
    }

    protected Dictionary<string, Image> partsTable;
    private void InitParts()
    {
        // Built once; setFace and setPartImage also call this, so the table exists even if they
        // run before Awake.
        if (partsTable == null)
        {
            partsTable = new Dictionary<string, Image>();
            for (int i = 0; i < parts.Length; i++)
            {
                // Each part's GameObject name must match a PartsName member exactly; other parts
                // are logged and left out of the table, and a repeated name makes Dictionary.Add
                // throw.
                if (System.Enum.IsDefined(typeof(Character.PartsName), parts[i].name))
                {
                    partsTable.Add(parts[i].name, parts[i]);
                }
                else
                {
                    Debug.LogError("Character InitParts error. object name is not defined in PartsName.");
                }
            }
            setDefaultLook();
        }
    }

    public void setDefaultLook()
    {
        for (int i = 0; i < parts.Length; i++)
        {
            if (defaultImgNames[i] != string.Empty)
            {

                setPartImage(parts[i].name, defaultImgNames[i]);
            }
        }
    }

    public virtual void setFace(int fNumber)
    {
        InitParts();
        if (partsTable.ContainsKey(PartsName.face.ToString()))
        {
            if (UseAssetBundle)
            {
                // Face images are named faceSet_number, e.g. a set named X with number 3 gives
                // X_3.
                string imageName = string.Format("{0}_{1}",
                                                faceSet, fNumber);
                Sprite sprite = loadBundleImage(imageName);
                if (sprite != null)
                {
                    partsTable[PartsName.face.ToString()].overrideSprite = sprite;
                }
                else//에셋번들에 파일이 없는 경우
                {
                    // A missing face falls back to face 1 once, and the fallback call does the
                    // resize and eyebrow update; the return skips them for this call. If face 1
                    // itself is missing, the face keeps its old sprite.
                    if (fNumber != 1)
                        setFace(1);
                    return;
                }
            }
            else
            {
                string imgPath = string.Format("{0}{1}_{2}",
                                                getSubPath(PartsName.face.ToString()),
                                                faceSet, fNumber);
                Sprite sprite = loadImage(imgPath);
                if (sprite != null)
                {
                    partsTable[PartsName.face.ToString()].overrideSprite = sprite;
                }
                else//리소스 파일이 없는 경우, 1번 얼굴로 바꿔줌
                {
                    if (fNumber != 1)
                        setFace(1);
                    return;
                }
            }
            partsTable[PartsName.face.ToString()].SetNativeSize();//기본 사이즈로 초기화

        }
        if (partsTable.ContainsKey(PartsName.eyebrow.ToString()))
        {
            if (UseAssetBundle)
            {
                // Eyebrows follow the face number and are named by folder, e.g. chIdx 2 and number
                // 3 give "b2_eyebrow_3".
                string imageName = string.Format("{0}_eyebrow_{1}", folders[chIdx], fNumber);
                partsTable[PartsName.eyebrow.ToString()].overrideSprite = loadBundleImage(imageName);
            }
            else
            {
                string imgPath = string.Format("{0}{1}_eyebrow_{2}",
                                                getSubPath(PartsName.eyebrow.ToString()),
                                                folders[chIdx], fNumber);
                partsTable[PartsName.eyebrow.ToString()].overrideSprite = loadImage(imgPath);
            }
            partsTable[PartsName.eyebrow.ToString()].SetNativeSize();//기본 사이즈로 초기화
        }
    }

    public virtual void setPartImage(string parts, string imageName)
    {
        InitParts();

        // For the face part, imageName is a face set, not an image; it becomes faceSet and face 1
        // of that set is loaded.
        if (parts == PartsName.face.ToString())
        {
            faceSet = imageName;
            setFace(1);
        }
        else
        {
            // Skips the load when the current sprite already has this name. Any other part name
            // must be a key of partsTable.
            string prev = partsTable[parts].overrideSprite != null ? partsTable[parts].overrideSprite.name : string.Empty;
            if (prev != imageName)
            {
                Sprite sprite;
                if (UseAssetBundle)
                {
                    sprite = loadBundleImage(imageName);
                }
                else
                {
                    sprite = loadImage(getSubPath(parts) + imageName);
                }
                partsTable[parts].overrideSprite = sprite;
                partsTable[parts].SetNativeSize();//기본 사이즈로 초기화
            }
        }
    }
    public virtual void setPartImage(List<CharacterManager.LookItemMetaData> lookList)
    {
        for (int i = 0; i < lookList.Count; i++)
        {
            // Applies items in list order, so a later item for the same part wins.
            setPartImage(lookList[i].PartsName, lookList[i].resImage);
        }
    }

    protected string getSubPath(string parts)
    {
        string path = string.Empty;
        // parts must be a PartsName member name, or Enum.Parse throws. acc2 shares the acc folder
        // and backhair the hair folder, e.g. chIdx 0 and acc2 give "character/g1/acc/".
        PartsName pName = (PartsName)System.Enum.Parse(typeof(PartsName), parts);
        switch (pName)
        {
            case PartsName.acc2:
                path = "acc";
                break;
            case PartsName.backhair:
                path = "hair";
                break;
            default:
                path = parts;
                break;
        }
        return string.Format("{0}{1}/{2}/", commonPath, folders[chIdx], path);
    }

    protected Sprite loadImage(string imagePath)
    {
        // An empty path yields null without touching Resources.
        if (imagePath != string.Empty)
        {
            return Resources.Load<Sprite>(imagePath);
        }
        return null;
    }

    protected Sprite loadBundleImage(string imageName)
    {
        if (imageName != string.Empty)
        {
            AssetBundle bundle = Singleton<AdvancedBundleManager>.Instance.getAssetBundle(bundleName);
            // Bundle assets are looked up with a .png suffix, unlike the extensionless Resources
            // paths.
            return bundle.LoadAsset<Sprite>(imageName + ".png");
        }
        return null;
    }

    /// <summary>
    /// 착용중인 캐릭터 색상 넣기
    /// </summary>
    public void setColor(Color color)
    {
        // Tints every Image in parts, whether or not it currently shows a sprite.
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].color = color;
        }
    }


}
