/*
 * Keeps a "key:value;" parameter string and a dictionary parsed from it in step. Setting Params
 * clears and reparses the dictionary through setParamPair, which trims tabs, carriage returns,
 * newlines and spaces around each key and value. Setting ParamPair rebuilds the string from the
 * entries. getValue looks up keys case-insensitively and returns an empty string when nothing
 * matches.
 */
using System;
using System.Collections.Generic;

namespace Ralvanex.NextScreen
{
    /// <summary>
    /// Ralvanex.DLLのパラメータ値を保持する
    /// </summary>
    public class FdParams
    {
        /// <summary>
        /// Dllに渡す引数文字列。（””で囲むこと）
        /// </summary>
        private string _params;
        /// <summary>
        /// Dllに渡す引数文字列。（””で囲むこと）
        /// </summary>
        public string Params
        {
            get { return _params; }
            set
            {
                _params = value;
                setParamPair();
            }
        }
        /// <summary>
        /// 引数情報
        /// </summary>
        private Dictionary<string, string> _paramPair = new Dictionary<string, string>();
        /// <summary>
        /// 引数情報
        /// </summary>
        public Dictionary<string, string> ParamPair
        {
            get { return _paramPair; }
            set
            {
                // The caller's dictionary is stored as is, so a later Params assignment clears
                // that same instance.
                _paramPair = value;
                // 文字列作成
                _params = "";
                foreach (KeyValuePair<string, string> p in _paramPair)
                {
                    // Each entry becomes "key:value; ", e.g. {a:1, b:2} gives "a:1; b:2; ", which
                    // setParamPair parses back into the same pairs.
                    _params += string.Format("{0}:{1}; ",p.Key, p.Value);
                }
            }
        }
        public FdParams()
        {
        }

        public FdParams(string paramString)
        {
            this.Params = paramString;
        }
        /// <summary>
        /// 値を参照させる
        /// </summary>
        private void setParamPair()
        {
            // Clearing first means a null or empty string leaves no entries.
            _paramPair.Clear();
            if (string.IsNullOrEmpty(_params))
                return;
            string[] l_paramLines = _params.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            char[] l_divKey = { ':' };
            for (int n = 0; n < l_paramLines.Length; n++)
            {
                string[] pair = l_paramLines[n].Split(l_divKey, 2, StringSplitOptions.RemoveEmptyEntries);
                if (pair.Length >= 2)
                {
                    try
                    {
                        string key = getCorrectValue(pair[0]);
                        string value = getCorrectValue(pair[1]);
                        // Add throws on a duplicate key, and the empty catch swallows it, so the
                        // first occurrence wins.
                        _paramPair.Add(key, value);
                    }
                    catch
                    { }
                }
            }
        }

        private string getCorrectValue(string value)
        {
            // Strips one leading character at a time until none of the four remains, e.g. "\t a
            // \n" becomes "a" after the next loop.
            for (; isStartExceptChar(value); value = value.Remove(0, 1)) ;
            for (; isEndExceptChar(value); value = value.Remove(value.Length - 1)) ;
            return value;
        }
        private bool isStartExceptChar(string value)
        {
            string[] exceptChars = { "\t", "\r", "\n", " " };
            foreach(string ec in exceptChars)
            {
                if (value.StartsWith(ec))
                    return true;
            }
            return false;
        }
        private bool isEndExceptChar(string value)
        {
            string[] exceptChars = { "\t", "\r", "\n", " " };
            foreach (string ec in exceptChars)
            {
                if (value.EndsWith(ec))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// 値を参照させる
        /// </summary>
        /// <param name="key">対応する値を検索するキー</param>
        /// <returns>
        /// 値
        /// </returns>
        public string getValue(string key)
        {
            if (string.IsNullOrEmpty(key))
                return string.Empty;
            if (_paramPair.Count < 1)
                return string.Empty;
            // The linear scan compares with ignoreCase true, so "KEY" matches "key". A missing key
            // and an empty value both give an empty string.
            foreach (KeyValuePair<string, string> entry in _paramPair)
            {
                if (string.Compare(key, entry.Key, true) == 0)
                    return entry.Value;
            }
            return string.Empty;
        }

    }
}
