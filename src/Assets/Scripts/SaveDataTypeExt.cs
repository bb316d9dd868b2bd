/*
 * Save-value wrappers that keep the value in memory and, on every change, write the whole
 * serialized value to MD5Prefs under their key; load replaces the memory copy from storage. A
 * missing value or one failing the MD5 check reads as empty, so arrays load as false or 0, lists
 * as empty, and mBool and mStringTable fall back to the default that load is given.
 */
using System;
using System.Collections.Generic;

namespace SaveDataType
{
    // Lists and tables are stored as one MD5Prefs string: items joined by #s1#, table rows by #s2#.
    public class mBool
    {
        private string _key;
        private bool _data;

        public mBool(string key)
        {
            _key = key;
        }

        public bool data
        {
            get { return _data; }
            set
            {
                // Setting the value it already holds writes nothing, so an unchanged value never
                // creates the key and keeps following load's default.
                if (_data != value)
                {
                    _data = value;
                    MD5Prefs.mSetString(_key, _data ? "1" : "0");
                }
            }
        }

        public void load(bool defaultValue = false)
        {
            // A stored "1" is true and any other stored text false.
            _data = MD5Prefs.mHasKey(_key) ? MD5Prefs.mGetString(_key) == "1" : defaultValue;
        }
    }

    public class mBoolArray
    {
        private string _key;
        private bool[] _data;

        public mBoolArray(string key, int length)
        {
            _key = key;
            _data = new bool[length];
        }

        public bool this[int idx]
        {
            get { return _data[idx]; }
            set
            {
                _data[idx] = value;
                // The whole array is rewritten on each set: [true, false] is stored as 1#s1#0.
                MD5Prefs.mSetString(_key, string.Join(standard.splitStr1, Array.ConvertAll(_data, b => b ? "1" : "0")));
            }
        }

        public void load()
        {
            string[] s = MD5Prefs.mGetString(_key).Split(standard.splitStr1);
            // Missing entries read false and extra stored ones are ignored.
            for (int i = 0; i < _data.Length; i++) _data[i] = i < s.Length && s[i] == "1";
        }
    }

    public class mIntArray
    {
        private string _key;
        private int[] _data;

        public mIntArray(string key, int length)
        {
            _key = key;
            _data = new int[length];
        }

        public int this[int idx]
        {
            get { return _data[idx]; }
        }

        // Callers pass flag = false for date and paid choices; nothing tells what it changes, so it changes nothing.
        public void addPoint(int idx, int point, bool flag = true)
        {
            // Example: scores [0,3,0,0,0] with addPoint(1, 2) become [0,5,0,0,0], stored as
            // 0#s1#5#s1#0#s1#0#s1#0; idx must lie in 0..length-1.
            _data[idx] += point;
            MD5Prefs.mSetString(_key, string.Join(standard.splitStr1, _data));
        }

        public void load()
        {
            string[] s = MD5Prefs.mGetString(_key).Split(standard.splitStr1);
            // Entries that are missing or not numbers read as 0.
            for (int i = 0; i < _data.Length; i++) _data[i] = i < s.Length && int.TryParse(s[i], out int v) ? v : 0;
        }

        public void delete()
        {
            Array.Clear(_data, 0, _data.Length);
            MD5Prefs.mDeleteKey(_key);
        }
    }

    public class mStringList
    {
        private string _key;
        private List<string> _data = new List<string>();

        public mStringList(string key)
        {
            _key = key;
        }

        public bool ContainsItem(string item)
        {
            return _data.Contains(item);
        }

        public void addItem(string item)
        {
            // No duplicates: adding an item already present writes nothing.
            if (_data.Contains(item)) return;
            _data.Add(item);
            MD5Prefs.mSetString(_key, string.Join(standard.splitStr1, _data));
        }

        public void RemoveItem(string item)
        {
            if (_data.Remove(item)) MD5Prefs.mSetString(_key, string.Join(standard.splitStr1, _data));
        }

        public void load()
        {
            _data.Clear();
            // RemoveEmptyEntries turns an empty stored string into an empty list rather than one
            // blank item.
            _data.AddRange(MD5Prefs.mGetString(_key).Split(standard.splitStr1, StringSplitOptions.RemoveEmptyEntries));
        }

        public void delete()
        {
            _data.Clear();
            MD5Prefs.mDeleteKey(_key);
        }
    }

    // Lines of a story whose like points were already given.
    public class mPointList : mStringList
    {
        public mPointList(string key) : base(key) { }

        public bool containPoints(string storyXml, int dIdx)
        {
            // Each entry is storyXml:dIdx, so a line counts once per story file.
            return ContainsItem(storyXml + ":" + dIdx);
        }

        public void savePoints(string storyXml, int dIdx)
        {
            addItem(storyXml + ":" + dIdx);
        }
    }

    // A table of strings (rows of cells) with a default row set; a write to a cell, also through a row, is saved.
    public class mStringTable
    {
        public class Row
        {
            internal mStringTable table;
            internal string[] cells;

            public string this[int col]
            {
                get { return cells[col]; }
                set
                {
                    // Every cell write saves the whole table.
                    cells[col] = value;
                    table.save();
                }
            }

            /// <summary>
            /// Returns the live cells array; writes through it change the table in memory but are
            /// stored only when a later cell write, reset or clear saves.
            /// </summary>
            public static implicit operator string[](Row row)
            {
                return row.cells;
            }
        }

        private string _key;
        private string[][] _default;
        private Row[] _rows;

        public mStringTable(string key)
        {
            _key = key;
        }

        public Row this[int row]
        {
            get { return _rows[row]; }
        }

        public string this[int row, int col]
        {
            get { return _rows[row][col]; }
            set { _rows[row][col] = value; }
        }

        public int Length()
        {
            return _rows.Length;
        }

        public bool containInRow(int row, string item)
        {
            return Array.IndexOf(_rows[row].cells, item) >= 0;
        }

        public void reset(int row)
        {
            // Copies the default row over the cells, which have the same length because load
            // cloned them from the defaults, then saves.
            Array.Copy(_default[row], _rows[row].cells, _default[row].Length);
            save();
        }

        public void reset(int row, int col)
        {
            // Goes through the indexer, so the row is saved.
            this[row, col] = _default[row][col];
        }

        public void clear(int row)
        {
            Array.Fill(_rows[row].cells, string.Empty);
            save();
        }

        private void save()
        {
            // Rows are joined by #s2# and cells by #s1#: rows [a,b] and [c,""] store as
            // a#s1#b#s2#c#s1#.
            MD5Prefs.mSetString(_key, string.Join(standard.splitStr2, Array.ConvertAll(_rows, r => string.Join(standard.splitStr1, r.cells))));
        }

        public void load(string[][] defaultValue)
        {
            _default = defaultValue;
            // With no valid stored value every row starts from its default.
            string[] saved = MD5Prefs.mHasKey(_key) ? MD5Prefs.mGetString(_key).Split(standard.splitStr2) : new string[0];
            _rows = new Row[_default.Length];
            for (int i = 0; i < _rows.Length; i++)
            {
                // Clones so the defaults stay intact for reset.
                string[] cells = (string[])_default[i].Clone();
                string[] s = i < saved.Length ? saved[i].Split(standard.splitStr1) : new string[0];
                // Saved cells overwrite defaults by position: default [a, b, ""] with saved row x
                // gives [x, b, ""]; extra saved cells and rows beyond the defaults are dropped.
                Array.Copy(s, cells, Math.Min(s.Length, cells.Length));
                _rows[i] = new Row { table = this, cells = cells };
            }
        }
    }
}
