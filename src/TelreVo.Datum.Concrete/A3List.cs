/*
 * Holds exactly three katum values as a fixed, read-only IASet, the last fixed-size shape before
 * Adder switches to a growable AList on the fourth item. The first element can be replaced through
 * a0, while a1 and a2 stay as constructed. Adder.Remove also builds this shape from a four-element
 * collection, keeping every element other than the removed one.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelreVo.Datum.Abstract;

namespace TelreVo.Datum.Concrete
{
    [Serializable]
    internal class A3List : IASet
    {
        private katum _a0;
        private readonly katum _a1;
        private readonly katum _a2;

        public A3List(katum a0, katum a1, katum a2)
        {
            _a0 = a0;
            _a1 = a1;
            _a2 = a2;
        }

        public IEnumerator<katum> GetEnumerator()
        {
            yield return _a0;
            yield return _a1;
            yield return _a2;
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

        public katum a1
        {
            get { return _a1; }
        }

        public katum a2
        {
            get { return _a2; }
        }

        /// <summary>
        /// Tests _a0, _a1 and _a2 in that order by their a0 member against aa0 and returns the
        /// first match, or null if none matches.
        /// </summary>
        public katum Find(katum aa0)
        {
            return _a0.a0 == aa0 ? _a0 : _a1.a0 == aa0 ? _a1 : _a2.a0 == aa0 ? _a2 : null;
        }

        /// <summary>
        /// Never grows in place: Adder.Add replaces a three-element set with an AList that holds
        /// these three elements plus the new item.
        /// </summary>
        public bool Add(katum item)
        {
            return false;
        }

        public bool Remove(katum item)
        {
            return false;
        }

        void ICollection<katum>.Add(katum item)
        {
        }

        public void Clear()
        {
        }

        /// <summary>
        /// Compares element identity with == across all three slots; the a0 members are not
        /// consulted here.
        /// </summary>
        public bool Contains(katum item)
        {
            return _a0 == item || _a1 == item || _a2 == item;
        }

        public void CopyTo(katum[] array, int arrayIndex)
        {
            if (arrayIndex == 0)
            {
                array[0] = _a0;
                array[1] = _a1;
                array[2] = _a2;
            }
            else
                if (arrayIndex == 1)
            {
                array[0] = _a1;
                array[1] = _a2;
            }
            else
                if (arrayIndex == 2)
            {
                array[0] = _a2;
            }
        }

        bool ICollection<katum>.Remove(katum item)
        {
            return false;
        }

        public int Count
        {
            get { return 3; }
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
