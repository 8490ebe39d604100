/*
 * Holds exactly two katum values as a fixed, read-only IASet, which Adder produces when a
 * one-element list grows or a three-element list shrinks. Only a0 can be replaced; a1 is set once
 * in the constructor, and Adder.Add reads it through a cast to A2List when it builds an A3List.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelreVo.Datum.Abstract;

namespace TelreVo.Datum.Concrete
{
    [Serializable]
    internal class A2List : IASet
    {
        private katum _a0;
        private readonly katum _a1;

        public A2List(katum a0, katum a1)
        {
            _a0 = a0;
            _a1 = a1;
        }

        public IEnumerator<katum> GetEnumerator()
        {
            yield return _a0;
            yield return _a1;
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

        public katum Find(katum aa0)
        {
            // Checks _a0 before _a1, so when both have a matching a0 member the first is returned;
            // the result is null when neither matches.
            return _a0.a0 == aa0 ? _a0 : _a1.a0 == aa0 ? _a1 : null;
        }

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

        public bool Contains(katum item)
        {
            // Compares the elements themselves with ==, unlike Find, which compares their a0
            // members.
            return _a0 == item || _a1 == item;
        }

        public void CopyTo(katum[] array, int arrayIndex)
        {
            if (arrayIndex == 0)
            {
                array[0] = _a0;
                array[1] = _a1;
            }
            else
                if (arrayIndex == 1)
            {
                array[0] = _a1;
            }
        }

        bool ICollection<katum>.Remove(katum item)
        {
            return false;
        }

        /// <summary>
        /// Adder only produces a count of two as an A2List, which keeps its cast to A2List in Add
        /// valid.
        /// </summary>
        public int Count
        {
            get { return 2; }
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
