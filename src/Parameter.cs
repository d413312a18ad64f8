/*
 * Serializable name/value string pair that MediaParameters stores and copies. CopyTo overwrites
 * both fields of an existing Parameter and returns false only when the target is null.
 */
using System;

namespace Ralvanex.NextScreen
{
    [Serializable()]
    public class Parameter
    {
        string _name;
        string _value;

        public Parameter(string name, string value)
        {
            this._name = name;
            this._value = value;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public bool CopyTo(Parameter p)
        {
            if (p == null)
            {
                return false;
            }

            p.Name = _name;
            p.Value = _value;

            return true;
        }
    }
}
