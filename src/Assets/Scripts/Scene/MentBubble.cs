/*
 * Shows the given string in a speech bubble's text field.
 */
using UnityEngine;
using UnityEngine.UI;

// A speech bubble.
public class MentBubble : MonoBehaviour
{
    public Text ment;

    public void setMent(string str)
    {
        ment.text = str;
    }
}
