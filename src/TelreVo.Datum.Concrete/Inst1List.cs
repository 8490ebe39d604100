using TelreVo.Datum.Abstract;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TelreVo.Datum.Concrete
{
    /// <summary>
    /// Fixed single-slot instance list. It reports read-only, and most mutators are no-ops.
    /// </summary>
    [Serializable]
    class Inst1List : IInstList
    {
        private katum _i0;

        public katum owner { get; set; }

        public Inst1List(katum owner, katum i0)
        {
            this.owner = owner;
            this._i0 = i0;
        }

        /// <summary>
        /// Matches only an instance whose a0 is the owner and whose O equals o under Koec.
        /// </summary>
        public katum Find(object o)
        {
            if (_i0.a0 == owner && Koec.EqualsStatic(_i0.O, o))
                return _i0;
            return null;
        }
        public void Add(katum item) { }
        public void Remove(katum item) { }
        public int IndexOf(katum item)
        {
            if (_i0 == item)
                return 0;
            return -1;
        }
        public void Insert(int index, katum item)
        {
            // Fills the slot only when it is empty and the index is 0, so this acts as the
            // counterpart of RemoveAt(0).
            if (index == 0 && _i0 == null)
                _i0 = item;
        }
        public void RemoveAt(int index)
        {
            if (index == 0)
                _i0 = null;
        }
        public katum this[int index]
        {
            get
            {
                if (index == 0)
                    return _i0;
                return null;
            }
            set { }
        }
        public void Clear() { }
        public bool Contains(katum item)
        {
            return _i0 == item;
        }
        public void CopyTo(katum[] array, int arrayIndex)
        {
            // arrayIndex is ignored, and the item is always written to array[0].
            array[0] = _i0;
        }
        /// <summary>
        /// Always 1, even after RemoveAt has emptied the slot. In that case the enumerator yields a
        /// null.
        /// </summary>
        public int Count
        {
            get { return 1; }
        }
        public bool IsReadOnly
        {
            get { return true; }
        }
        bool ICollection<katum>.Remove(katum item)
        {
            return false;
        }
        public IEnumerator<katum> GetEnumerator()
        {
            yield return _i0;
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Compact() { }
        public void Expand() { }
        public bool Move(int from, int to) { return false; }
        public bool Swap(int index1, int index2) { return false; }
    }
}
