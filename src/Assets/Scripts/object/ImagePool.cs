using UnityEngine;
using System.Collections.Generic;

// Sprites set in the inspector, looked up by name.
public class ImagePool : MonoBehaviour
{
    public List<Sprite> images = new List<Sprite>();

    public Sprite getImage(string name)
    {
        return images.Find(s => s != null && s.name == name);
    }
}
