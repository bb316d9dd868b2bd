/*
 * Writes a tag line and a message into two UI text fields.
 */
using UnityEngine;

public class PDbox : MonoBehaviour
{
    public UnityEngine.UI.Text TagText;
    public UnityEngine.UI.Text Message;

    public void setBox(string tagText, string message)
    {
        TagText.text = tagText;
        Message.text = message;
    }
}
