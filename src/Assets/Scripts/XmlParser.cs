/*
 * Loads an XML text asset from Resources and builds one object of T per row element, handing each
 * matching member name and its text to SaveDataType.standard.SetValue.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using System.Xml;

public static class XmlParser
{
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    // Rows are the root's child elements; each row's child elements and attributes set T's fields (or properties) by name.
    // The two flags change nothing: no caller passes anything but false.
    public static List<T> Read<T>(string path, bool flag1 = false, bool flag2 = false) where T : class, new()
    {
        TextAsset asset = Resources.Load<TextAsset>(path);
        // A missing asset gives null, not an empty list, so callers must check for it.
        if (asset == null)
        {
            Debug.Log("XmlParser: no file " + path);
            return null;
        }
        var doc = new XmlDocument();
        doc.LoadXml(asset.text);
        var list = new List<T>();
        foreach (XmlNode row in doc.DocumentElement.ChildNodes)
        {
            if (row.NodeType != XmlNodeType.Element) continue;
            var t = new T();
            foreach (XmlAttribute a in row.Attributes) SetMember(t, a.Name, a.Value);
            // Child elements are applied after attributes, so an element overrides an attribute of
            // the same name.
            foreach (XmlNode v in row.ChildNodes)
            {
                if (v.NodeType == XmlNodeType.Element) SetMember(t, v.Name, v.InnerText);
            }
            list.Add(t);
        }
        return list;
    }

    static void SetMember<T>(T t, string name, string value) where T : class, new()
    {
        FieldInfo fi = typeof(T).GetField(name, Members);
        // A field wins over a property of the same name; read-only properties and names that match
        // neither are skipped.
        PropertyInfo pi = fi == null ? typeof(T).GetProperty(name, Members) : null;
        if (fi != null || (pi != null && pi.CanWrite))
        {
            SaveDataType.standard.SetValue(t, value, pi, fi);
        }
    }
}
