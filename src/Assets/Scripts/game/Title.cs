/*
 * Writes a main heading and a sub heading into two UI text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class Title : MonoBehaviour
{
    public Text mainTitle;
    public Text subTitle;

    public void setTitle(string main, string sub)
    {
        mainTitle.text = main;
        subTitle.text = sub;
    }
}
