/*
 * Persists strings, ints, objects and keyed tables of objects through the MD5Prefs store, keeping
 * a cached copy of each value in memory. mString, mHideInt, mClass and mClassTable each own one
 * store key (mClassTable owns two) and expose load, delete and a data accessor, and every change
 * made through that accessor is written back at once. Objects are flattened by reflection over
 * their public fields into text joined by the separator constants in standard. Reading goes the
 * other way: Regex.Split breaks the text apart and standard.SetValue converts each piece back to
 * its field's type.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

namespace SaveDataType
{
    public class standard
    {
        /// <summary>
        /// Stored in place of a field whose value is null, so that load can tell a null value from
        /// the text itself.
        /// </summary>
        public const string nullStr = "#null#";
        /// <summary>
        /// Separates a field name from its value; in mClassTable it also separates the row keys in
        /// the table key.
        /// </summary>
        public const string splitStr1 = "#s1#";
        public const string splitStr2 = "#s2#";
        /// <summary>
        /// Separates whole records in mClassTable. splitStr4 is not referenced by any code shown
        /// here.
        /// </summary>
        public const string splitStr3 = "#s3#";
        public const string splitStr4 = "#s4#";

        /// <summary>
        /// Converts value to the target member's type and assigns it, handling the property first
        /// and then the field, each only when its argument is non-null. When value is null, as it
        /// is for the null marker, Convert gives the type's default, for example 0 for int, false
        /// for bool and DateTime.MinValue for DateTime, while a string member receives null.
        /// </summary>
        public static void SetValue<T>(T t, object value, PropertyInfo pi, FieldInfo fi) where T : class, new()
        {
            if (pi != null)
            {
                if (pi.PropertyType == typeof(string))
                {
                    pi.SetValue(t, value, null);
                }
                else if (pi.PropertyType == typeof(int))
                {
                    pi.SetValue(t, Convert.ToInt32(value), null);
                }
                else if (pi.PropertyType == typeof(bool))
                {
                    pi.SetValue(t, Convert.ToBoolean(value), null);
                }
                else if (pi.PropertyType == typeof(float))
                {
                    pi.SetValue(t, Convert.ToSingle(value), null);
                }
                else if (pi.PropertyType == typeof(short))
                {
                    pi.SetValue(t, Convert.ToInt16(value), null);
                }
                else if (pi.PropertyType == typeof(long))
                {
                    pi.SetValue(t, Convert.ToInt64(value), null);
                }
                else if (pi.PropertyType == typeof(ushort))
                {
                    pi.SetValue(t, Convert.ToUInt16(value), null);
                }
                else if (pi.PropertyType == typeof(uint))
                {
                    pi.SetValue(t, Convert.ToUInt32(value), null);
                }
                else if (pi.PropertyType == typeof(ulong))
                {
                    pi.SetValue(t, Convert.ToUInt64(value), null);
                }
                else if (pi.PropertyType == typeof(byte))
                {
                    pi.SetValue(t, Convert.ToByte(value), null);
                }
                else if (pi.PropertyType == typeof(char))
                {
                    pi.SetValue(t, Convert.ToChar(value), null);
                }
                else if (pi.PropertyType == typeof(DateTime))
                {
                    pi.SetValue(t, Convert.ToDateTime(value), null);
                }
                else if (pi.PropertyType == typeof(decimal))
                {
                    pi.SetValue(t, Convert.ToDecimal(value), null);
                }
                else if (pi.PropertyType == typeof(double))
                {
                    pi.SetValue(t, Convert.ToDouble(value), null);
                }
                else if (pi.PropertyType == typeof(sbyte))
                {
                    pi.SetValue(t, Convert.ToSByte(value), null);
                }
                else
                {
                    Debug.LogError("XmlParser: Property of type [" + pi.PropertyType.ToString() + "] not supported");
                }
            }

            if (fi != null)
            {
                if (fi.FieldType == typeof(string))
                {
                    fi.SetValue(t, value);
                }
                else if (fi.FieldType == typeof(int))
                {
                    fi.SetValue(t, Convert.ToInt32(value));
                }
                else if (fi.FieldType == typeof(bool))
                {
                    fi.SetValue(t, Convert.ToBoolean(value));
                }
                else if (fi.FieldType == typeof(float))
                {
                    fi.SetValue(t, Convert.ToSingle(value));
                }
                else if (fi.FieldType == typeof(short))
                {
                    fi.SetValue(t, Convert.ToInt16(value));
                }
                else if (fi.FieldType == typeof(long))
                {
                    fi.SetValue(t, Convert.ToInt64(value));
                }
                else if (fi.FieldType == typeof(ushort))
                {
                    fi.SetValue(t, Convert.ToUInt16(value));
                }
                else if (fi.FieldType == typeof(uint))
                {
                    fi.SetValue(t, Convert.ToUInt32(value));
                }
                else if (fi.FieldType == typeof(ulong))
                {
                    fi.SetValue(t, Convert.ToUInt64(value));
                }
                else if (fi.FieldType == typeof(byte))
                {
                    fi.SetValue(t, Convert.ToByte(value));
                }
                else if (fi.FieldType == typeof(char))
                {
                    fi.SetValue(t, Convert.ToChar(value));
                }
                else if (fi.FieldType == typeof(DateTime))
                {
                    fi.SetValue(t, Convert.ToDateTime(value));
                }
                else if (fi.FieldType == typeof(decimal))
                {
                    fi.SetValue(t, Convert.ToDecimal(value));
                }
                else if (fi.FieldType == typeof(double))
                {
                    fi.SetValue(t, Convert.ToDouble(value));
                }
                else if (fi.FieldType == typeof(sbyte))
                {
                    fi.SetValue(t, Convert.ToSByte(value));
                }
                else
                {
                    Debug.LogError("XmlParser: Field of type [" + fi.FieldType.ToString() + "] not supported");
                }
            }
        }
    }

    public class mString
    {
        /// <summary>
        /// The key under which this value is kept in MD5Prefs.
        /// </summary>
        private string _key = string.Empty;
        private string _data = string.Empty;
        private string _defaultValue = string.Empty;

        public mString(string key)
        {
            _key = key;
            _data = string.Empty;
        }

        /// <summary>
        /// The setter writes to the store only when the new text differs from the cached one, so
        /// assigning the same value twice saves once.
        /// </summary>
        public string data
        {
            get { return _data; }
            set
            {
                if (_data != value)
                {
                    _data = value;
                    save();
                }
            }
        }

        private void save()
        {
            MD5Prefs.mSetString(_key, _data);
        }

        /// <summary>
        /// When the key is missing, the default is cached but not written, so the store stays
        /// without the key until data is assigned. The default is also remembered for delete.
        /// </summary>
        public void load(string defaultValue = "")
        {
            _defaultValue = defaultValue;
            if (MD5Prefs.mHasKey(_key))
            {
                _data = MD5Prefs.mGetString(_key);
            }
            else
            {
                _data = _defaultValue;
            }
        }

        /// <summary>
        /// Resets the cached text to the default from the last load, which is the empty string if
        /// load was never called, and removes the key from the store.
        /// </summary>
        public void delete()
        {
            _data = _defaultValue;
            MD5Prefs.mDeleteKey(_key);
        }
    }

    /// <summary>
    /// Keeps no cached value: every get reads the store and every set writes it.
    /// </summary>
    public class mHideInt
    {
        private string _key = string.Empty;

        public mHideInt(string key)
        {
            _key = key;
        }

        public int data
        {
            get { return MD5Prefs.mGetInt(_key); }
            set { MD5Prefs.mSetInt(_key, value);  }
        }

        /// <summary>
        /// Unlike mString.load, this writes the default through the setter, so after the call the
        /// key exists in the store.
        /// </summary>
        public void load(int defaultValue = 0)
        {
            if (!MD5Prefs.mHasKey(_key))
            {
                data = defaultValue;
            }
        }

        public void delete()
        {
            MD5Prefs.mDeleteKey(_key);
        }
    }

    /// <summary>
    /// _data starts as a fresh T and is the instance that getClass returns. Changes made to it
    /// directly are not stored until setClass is called.
    /// </summary>
    public class mClass<T> where T : class, new()
    {
        private T _data;
        private T _defaultValue;
        private FieldInfo[] _field;
        private string _key = string.Empty;

        public mClass(string key)
        {
            _key = key;
            _data = new T();
            // Only public fields take part in saving and loading; properties are left out.
            _field = typeof(T).GetFields();
        }

        public T getClass()
        {
            return _data;
        }

        public void setClass(T data)
        {
            _data = data;
            save();
        }

        /// <summary>
        /// Writes name, splitStr1, value for each field, joined by splitStr2. For example, public
        /// fields hp = 5 and name = null give "hp#s1#5#s2#name#s1##null#".
        /// </summary>
        private void save()
        {
            var sb = new StringBuilder();
            for (var i = 0; i < _field.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(standard.splitStr2);
                }
                sb.Append(_field[i].Name);
                sb.Append(standard.splitStr1);
                sb.Append((_field[i].GetValue(_data) ?? standard.nullStr).ToString());
            }
            var result = sb.ToString();
            MD5Prefs.mSetString(_key, result);
        }

        /// <summary>
        /// If the key exists, matching fields are written into the current _data instance, not into
        /// the default, and stored names that match no field are skipped. Stored empty text leaves
        /// _data as it is. Only a missing key replaces _data with the default object.
        /// </summary>
        public void load(T defaultValue = null)
        {
            _defaultValue = defaultValue ?? new T();
            if (MD5Prefs.mHasKey(_key))
            {
                string result = MD5Prefs.mGetString(_key);
                if (result != string.Empty)
                {
                    // The separators hold no regex metacharacters, so Regex.Split here splits on
                    // the literal text.
                    var s = Regex.Split(result, standard.splitStr2);
                    for (var i = 0; i < s.Length; i++)
                    {
                        var value = Regex.Split(s[i], standard.splitStr1);
                        for (var j = 0; j < _field.Length; j++)
                        {
                            if (value[0] == _field[j].Name)
                            {
                                // Reverses the null marker so that SetValue receives null for
                                // fields that were saved as null.
                                standard.SetValue(_data, value[1] != standard.nullStr ? value[1] : null, null, _field[j]);
                            }
                        }
                    }
                }
            }
            else
            {
                _data = _defaultValue;
            }
        }

        /// <summary>
        /// Sets _data to the same default instance that load kept, or to null if load was never
        /// called.
        /// </summary>
        public void delete()
        {
            _data = _defaultValue;
            MD5Prefs.mDeleteKey(_key);
        }
    }

    public class mClassTable<T> where T : class, new()
    {
        /// <summary>
        /// Rows by key. The row names are stored under _tableKey and the row contents under _key.
        /// </summary>
        private Dictionary<string, T> _data;
        private FieldInfo[] _field;
        private string _key = string.Empty;
        private string _tableKey = string.Empty;

        public mClassTable(string key, string tableKey)
        {
            _key = key;
            _tableKey = tableKey;
            _data = new Dictionary<string, T>();
            _field = typeof(T).GetFields();
        }

        /// <summary>
        /// Reading a missing key gives null rather than throwing. Writing adds or replaces the row
        /// and saves the whole table.
        /// </summary>
        public T this[string dataKey]
        {
            get
            {
                if (_data.ContainsKey(dataKey))
                {
                    return _data[dataKey];
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (_data.ContainsKey(dataKey))
                {
                    _data[dataKey] = value;
                }
                else
                {
                    _data.Add(dataKey, value);
                }
                save();
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a key that is already present; the indexer setter is the way to
        /// replace an existing row.
        /// </summary>
        public void addItem(string dataKey, T item)
        {
            _data.Add(dataKey, item);
            save();
        }

        /// <summary>
        /// Removing a key that is absent changes nothing but still triggers a save.
        /// </summary>
        public void removeItem(string dataKey)
        {
            _data.Remove(dataKey);
            save();
        }

        public bool containItem(string dataKey)
        {
            return _data.ContainsKey(dataKey);
        }

        /// <summary>
        /// An empty table is saved by deleting it, so no empty text is left under _key.
        /// </summary>
        private void save()
        {
            if (_data.Count == 0)
            {
                delete();
                return;
            }
            var table = new StringBuilder();
            var data = new StringBuilder();
            // Row names and row data are appended in the same key order, so the i-th name matches
            // the i-th record; load depends on that pairing.
            foreach (var dataKey in _data.Keys)
            {
                table.Append(standard.splitStr1);
                table.Append(dataKey);
                data.Append(standard.splitStr3);
                for (var i = 0; i < _field.Length; i++)
                {
                    if (i > 0)
                    {
                        data.Append(standard.splitStr2);
                    }
                    data.Append(_field[i].Name);
                    data.Append(standard.splitStr1);
                    data.Append((_field[i].GetValue(_data[dataKey]) ?? standard.nullStr).ToString());
                }
            }
            // Each entry was written with a leading separator, and this removes the first one.
            // Rows "a" and "b" give the table "a#s1#b" and the data "recordA#s3#recordB".
            if (table.Length > 0) table.Remove(0, standard.splitStr1.Length);
            if (data.Length > 0) data.Remove(0, standard.splitStr3.Length);

            string result = data.ToString();

            MD5Prefs.mSetString(_key, result);
            MD5Prefs.mSetString(_tableKey, table.ToString());
        }

        /// <summary>
        /// The table is loaded only when _key exists; otherwise it stays empty after Clear.
        /// </summary>
        public void load()
        {
            _data.Clear();
            if (MD5Prefs.mHasKey(_key))
            {
                var table = MD5Prefs.mGetString(_tableKey);
                var dataKey = Regex.Split(table, standard.splitStr1);
                var data = MD5Prefs.mGetString(_key);
                if (data != string.Empty)
                {
                    var strs = Regex.Split(data, standard.splitStr3);
                    for (var i = 0; i < strs.Length; i++)
                    {
                        var s = Regex.Split(strs[i], standard.splitStr2);
                        // Each record starts from a new T, so fields missing from the stored text
                        // keep the values T's constructor gives them.
                        var t = new T();
                        for (var j = 0; j < s.Length; j++)
                        {
                            var value = Regex.Split(s[j], standard.splitStr1);
                            for (var k = 0; k < _field.Length; k++)
                            {
                                if (value[0] == _field[k].Name)
                                {
                                    standard.SetValue(t, value[1] != standard.nullStr ? value[1] : null, null, _field[k]);
                                }
                            }
                        }
                        // Pairs the i-th record with the i-th stored row name, following the order
                        // that save wrote them in.
                        _data.Add(dataKey[i], t);
                    }
                }
            }
        }

        /// <summary>
        /// Clears the rows and removes _key from the store; _tableKey is left in place.
        /// </summary>
        public void delete()
        {
            _data.Clear();
            MD5Prefs.mDeleteKey(_key);
        }
    }
}
