using TelreVo.Datum.Abstract;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TelreVo.Datum.Concrete
{
    /// <summary>
    /// Fixed two-slot instance list. Both slots are set at construction, and only their order can
    /// change.
    /// </summary>
    [Serializable]
    class Inst2List : IInstList
    {
        private katum _i0;
        private katum _i1;

        public katum owner { get; set; }

        public Inst2List(katum owner, katum i0, katum i1)
        {
            this.owner = owner;
            this._i0 = i0;
            this._i1 = i1;
        }

        /// <summary>
        /// Both slots are dereferenced, so a null slot throws here. On a tie the earlier slot wins.
        /// </summary>
        public katum Find(object o)
        {
            if (owner == _i0.a0 && Koec.EqualsStatic(_i0.O, o))
                return _i0;
            if (owner == _i1.a0 && Koec.EqualsStatic(_i1.O, o))
                return _i1;
            return null;
        }
        public void Add(katum item) { }
        public void Remove(katum item) { }
        public int IndexOf(katum item)
        {
            if (_i0 == item)
                return 0;
            if (_i1 == item)
                return 1;
            return -1;
        }
        public void Insert(int index, katum item) { }
        public void RemoveAt(int index) { }
        public katum this[int index]
        {
            get
            {
                switch (index)
                {
                    case 0:
                        return _i0;
                    case 1:
                        return _i1;
                    default:
                        return null;
                }
            }
            set { }
        }
        public void Clear() { }
        public bool Contains(katum item)
        {
            return _i0 == item || _i1 == item;
        }
        /// <summary>
        /// arrayIndex selects the first slot to copy, and copying always starts at array[0]. For
        /// example, arrayIndex 1 writes only _i1 to array[0].
        /// </summary>
        public void CopyTo(katum[] array, int arrayIndex)
        {
            switch (arrayIndex)
            {
                case 0:
                    array[0] = _i0;
                    array[1] = _i1;
                    break;
                case 1:
                    array[0] = _i1;
                    break;
            }
        }
        public int Count
        {
            get { return 2; }
        }
        public bool IsReadOnly
        {
            get { return true; }
        }
        /// <summary>
        /// Returns true even though nothing is removed.
        /// </summary>
        bool ICollection<katum>.Remove(katum item)
        {
            return true;
        }
        public IEnumerator<katum> GetEnumerator()
        {
            yield return _i0;
            yield return _i1;
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Compact() { }
        public void Expand() { }
        /// <summary>
        /// With only two slots, any valid move is the same as swapping them.
        /// </summary>
        public bool Move(int from, int to) { return Swap(from, to); }
        /// <summary>
        /// Two different in-range indices swap the two slots; the same index twice changes nothing.
        /// </summary>
        public bool Swap(int index1, int index2)
        {
            if (index1 < 0 || index2 < 0 || index1 > 1 || index2 > 1)
                return false;
            if (index1 == index2)
                return true;
            katum swapBuf = _i0;
            _i0 = _i1;
            _i1 = swapBuf;
            return true;
        }
    }
}
