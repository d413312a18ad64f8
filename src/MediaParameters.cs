/*
 * Keeps an ordered list of name/value Parameter objects behind IList<Parameter>. On top of that it
 * adds name lookups, element-wise comparison, copying into another instance and one-step moves
 * toward either end. Name lookups follow IgnoreCase, while Contains, Remove and IndexOf(Parameter)
 * use reference identity, since Parameter does not override Equals. Add does not reject duplicate
 * names, and name lookups return the first match.
 */
using System;
using System.Collections.Generic;

namespace Ralvanex.NextScreen
{
    [Serializable()]
    public class MediaParameters : IList<Parameter>
    {
        List<Parameter> _items = new List<Parameter>();
        /// <summary>
        /// True by default; HasName, IndexOf(string) and GetParameter read it on every call.
        /// </summary>
        bool _ignoreCase = true;

        public bool IgnoreCase
        {
            get
            {
                return _ignoreCase;
            }
            set
            {
                _ignoreCase = value;
            }
        }

        /// <summary>
        /// Appends new Parameter objects with the same names and values, so the two lists share no
        /// items; whatever the target already holds is kept, and its IgnoreCase is overwritten.
        /// </summary>
        public bool CopyTo(MediaParameters p)
        {
            if (p == null)
            {
                return false;
            }

            p.IgnoreCase = _ignoreCase;
            Parameter par;
            foreach(Parameter value in _items)
            {
                par = new Parameter(value.Name, value.Value);
                p.Add(par);
            }

            return true;
        }

        /// <summary>
        /// Compares names and values position by position with case-sensitive ordinal equality,
        /// regardless of IgnoreCase, so the same pairs in another order do not match; a null
        /// argument throws.
        /// </summary>
        public bool IsMatch(MediaParameters p)
        {
            if (_items.Count != p._items.Count)
            {
                return false;
            }

            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].Name != p._items[i].Name)
                {
                    return false;
                }

                if (_items[i].Value != p._items[i].Value)
                {
                    return false;
                }
            }

            return true;
        }

        public bool HasName(Parameter item)
        {
            return HasName(item.Name);
        }

        public bool HasName(string name)
        {
            foreach (Parameter p in _items)
            {
                if (string.Compare(name, p.Name, _ignoreCase) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches by name and returns -1 when none matches, whereas IndexOf(Parameter) searches
        /// by reference.
        /// </summary>
        public int IndexOf(string name)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (string.Compare(name, _items[i].Name, _ignoreCase) == 0)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the stored object itself, so changes to it change the list; null means no match.
        /// </summary>
        public Parameter GetParameter(string name)
        {
            foreach (Parameter p in _items)
            {
                if (string.Compare(p.Name, name, _ignoreCase) == 0)
                {
                    return p;
                }
            }

            return null;
        }

        //指定したアイテムを前に移動することができるかどうかを示す
        public bool IsMovableToPrevious(Parameter item)
        {
            if (this.Contains(item) == true)
            {
                if (this.IndexOf(item) > 0)
                {
                    return true;
                }
                return false;
            }

            return false;
        }

        //指定したアイテムを前に移動する
        public void MoveToPrevious(Parameter item)
        {
            if (this.Contains(item) == true)
            {
                // With [A, B, C], moving C gives orgIndex 2 and movedIndex 1, so C is removed and
                // reinserted at 1, giving [A, C, B]. For the first item movedIndex is -1 and
                // nothing changes.
                int orgIndex = this.IndexOf(item);
                int movedIndex = orgIndex - 1;
                if (movedIndex < 0)
                {
                    return;
                }
                this.RemoveAt(orgIndex);
                this.Insert(movedIndex, item);
            }
        }

        //指定したアイテムを次に移動することができるかどうかを示す
        public bool IsMovableToNext(Parameter item)
        {
            if (this.Contains(item) == true)
            {
                if (this.IndexOf(item) < (_items.Count - 1))
                {
                    return true;
                }
                return false;
            }

            return false;
        }

        //指定したアイテムを次に移動する
        public void MoveToNext(Parameter item)
        {
            if (this.Contains(item) == true)
            {
                int orgIndex = this.IndexOf(item);
                int movedIndex = orgIndex + 1;
                // The last item has nowhere to go and stays in place.
                if (movedIndex > (_items.Count - 1))
                {
                    return;
                }
                this.RemoveAt(orgIndex);
                // Removal shortened the list, so for the second-to-last item movedIndex equals the
                // new Count and the item is appended: moving B in [A, B, C] leaves [A, C], then 2
                // equals Count 2 and B is added, giving [A, C, B].
                if (movedIndex >= _items.Count)
                {
                    this.Add(item);
                    return;
                }
                else
                {
                    this.Insert(movedIndex, item);
                }
            }
        }

        // IList<T> members

        public int IndexOf(Parameter item)
        {
            return _items.IndexOf(item);
        }

        public void Insert(int index, Parameter item)
        {
            _items.Insert(index, item);
        }

        public void RemoveAt(int index)
        {
            _items.RemoveAt(index);
        }

        public Parameter this[int index]
        {
            get
            {
                // Out-of-range reads return null rather than throwing, but the setter throws for
                // an out-of-range index.
                if (index >= 0 && index < this.Count)
                {
                    return _items[index];
                }
                return null;
            }
            set
            {
                _items[index] = value;
            }
        }

        // ICollection<T> members

        public void Add(Parameter item)
        {
            _items.Add(item);
        }

        public void Clear()
        {
            _items.Clear();
        }

        public bool Contains(Parameter item)
        {
            return _items.Contains(item);
        }

        public void CopyTo(Parameter[] array, int arrayIndex)
        {
            _items.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return _items.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public bool Remove(Parameter item)
        {
            return _items.Remove(item);
        }

        // IEnumerable<T> members

        public IEnumerator<Parameter> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        // IEnumerable members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
