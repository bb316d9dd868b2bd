using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

// A full-screen illustration; a tap runs _OnTouch.
public class Illust : MonoBehaviour
{
    private const string commonResPath = "illust/"; // Resources.Load(commonResPath + name), or bundle "illust" asset name.png

    public Image image;
    public UnityAction _OnTouch;

    public void setIllust(string name)
    {
        // In bundle mode the "illust" bundle must already be loaded, and the sprite is looked up
        // as name + ".png". Otherwise it comes from Resources under illust/.
        if (Singleton<baseObj>.Instance.IsResourceFromBundle)
            image.overrideSprite = Singleton<AdvancedBundleManager>.Instance.getAssetBundle("illust").LoadAsset<Sprite>(name + ".png");
        else
            image.overrideSprite = Resources.Load<Sprite>(commonResPath + name);
    }

    public void OnTouch()
    {
        if (_OnTouch != null) _OnTouch();
    }
}
