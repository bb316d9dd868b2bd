using UnityEngine;

public class screenShot : MonoBehaviour
{
    // A new screen-sized texture; the caller destroys it.
    public Texture2D takeScreenShotTexture()
    {
        // lookchangesharepopup destroys this texture in ShareTwit and Close.
        return new Texture2D(Screen.width, Screen.height);
    }
}
