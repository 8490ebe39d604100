using TelreVo.Datum.Abstract;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TelreVo.Datum.Concrete
{
    /// <summary>
    /// Fixed three-slot instance list. Both reorder operations are supported, but the contents are
    /// set only at construction.
    /// </summary>
    [Serializable]
    class Inst3List : IInstList
    {
        private katum _i0;
        private katum _i1;
        private katum _i2;

        public katum owner { get; set; }

        public Inst3List(katum owner, katum i0, katum i1, katum i2)
        {
            this.owner = owner;
            this._i0 = i0;
            this._i1 = i1;
            this._i2 = i2;
        }

        public katum Find(object o)
        {
            if (owner == _i0.a0 && Koec.EqualsStatic(_i0.O, o))
                return _i0;
            if (owner == _i1.a0 && Koec.EqualsStatic(_i1.O, o))
                return _i1;
            if (owner == _i2.a0 && Koec.EqualsStatic(_i2.O, o))
                return _i2;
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
            if (_i2 == item)
                return 2;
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
                    case 2:
                        return _i2;
                    default:
                        return null;
                }
            }
            set { }
        }
        public void Clear() { }
        public bool Contains(katum item)
        {
            return _i0 == item || _i1 == item || _i2 == item;
        }
        /// <summary>
        /// arrayIndex is the first slot to copy, and writing starts at array[0]. For example,
        /// arrayIndex 1 gives array[0]=_i1 and array[1]=_i2.
        /// </summary>
        public void CopyTo(katum[] array, int arrayIndex)
        {
            switch (arrayIndex)
            {
                case 0:
                    array[0] = _i0;
                    array[1] = _i1;
                    array[2] = _i2;
                    break;
                case 1:
                    array[0] = _i1;
                    array[1] = _i2;
                    break;
                case 2:
                    array[0] = _i2;
                    break;
            }
        }
        public int Count
        {
            get { return 3; }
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
            yield return _i1;
            yield return _i2;
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public void Compact() { }
        public void Expand() { }
        /// <summary>
        /// Removes at from, then inserts at to in the shortened list. Example: Move(0,2) on a,b,c
        /// gives b,c,a.
        /// </summary>
        public bool Move(int from, int to)
        {
            if (from < 0 || to < 0 || from > 2 || to > 2)
                return false;
            List<katum> list = new List<katum>(this);
            katum item = this[from];
            list.RemoveAt(from);
            list.Insert(to, item);
            _i0 = list[0];
            _i1 = list[1];
            _i2 = list[2];
            return true;
        }
        public bool Swap(int index1, int index2)
        {
            if (index1 < 0 || index2 < 0 || index1 > 2 || index2 > 2)
                return false;
            // The slot at index1 is buffered first, because it is overwritten before index2
            // receives it.
            katum swapBuf = this[index1];
            switch (index1)
            {
                case 0:
                    _i0 = this[index2];
                    break;
                case 1:
                    _i1 = this[index2];
                    break;
                case 2:
                    _i2 = this[index2];
                    break;
            }
            switch (index2)
            {
                case 0:
                    _i0 = swapBuf;
                    break;
                case 1:
                    _i1 = swapBuf;
                    break;
                case 2:
                    _i2 = swapBuf;
                    break;
            }
            return true;
        }
    }
}
