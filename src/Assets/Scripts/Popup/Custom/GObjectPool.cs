using UnityEngine;

// Template children (kept inactive) copied on use.
public class GObjectPool : MonoBehaviour
{
    public GameObject UseObject(Transform parent, string templateName)
    {
        // templateName must name a direct child of this object. The copy keeps its local layout
        // under the new parent.
        GameObject obj = Instantiate(transform.Find(templateName).gameObject, parent, false);
        // The copy keeps the template's name instead of the "(Clone)" suffix.
        obj.name = templateName;
        obj.SetActive(true);
        return obj;
    }
}
