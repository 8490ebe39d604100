/*
 * Holds exactly one katum as a fixed, read-only IASet, the smallest shape Adder builds. Adder
 * grows it by replacing the object with an A2List rather than adding in place, so none of the
 * ICollection mutators here store anything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelreVo.Datum.Abstract;

namespace TelreVo.Datum.Concrete
{
    [Serializable]
    internal class A1List : IASet
    {
        private katum _a0;

        public A1List(katum a0)
        {
            _a0 = a0;
        }

        public IEnumerator<katum> GetEnumerator()
        {
            yield return _a0;
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public katum a0
        {
            get { return _a0; }
            set { _a0 = value; }
        }

        /// <summary>
        /// Matches on the element's own a0 member, not on the element itself, and returns null when
        /// it differs.
        /// </summary>
        public katum Find(katum aa0)
        {
            return _a0.a0 == aa0 ? _a0 : null;
        }

        /// <summary>
        /// Returns false and keeps the single element; Adder.Add builds an A2List for a second item
        /// instead.
        /// </summary>
        public bool Add(katum item)
        {
            return false;
        }

        public bool Remove(katum item)
        {
            return true;
        }


        void ICollection<katum>.Add(katum item)
        {
        }

        public void Clear()
        {
        }

        public bool Contains(katum item)
        {
            return _a0 == item;
        }

        public void CopyTo(katum[] array, int arrayIndex)
        {
            if (arrayIndex == 0)
            {
                array[0] = _a0;
            }
        }

        bool ICollection<katum>.Remove(katum item)
        {
            return false;
        }

        /// <summary>
        /// Fixed at one; Adder's switch on Count uses this to pick the next shape.
        /// </summary>
        public int Count
        {
            get { return 1; }
        }

        public bool IsReadOnly
        {
            get { return true; }
        }

        public void Compact()
        {
        }

        public void Expand()
        {
        }

        public void a_a0_changed(katum a, katum old_a0)
        {
        }
    }
}
