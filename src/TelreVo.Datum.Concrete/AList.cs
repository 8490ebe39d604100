/*
 * Growable IASet backed by List<katum>, the shape Adder uses once a collection passes three
 * elements, and again when removals leave fewer than five.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TelreVo.Datum.Abstract;

namespace TelreVo.Datum.Concrete
{
    [Serializable]
    internal class AList : List<katum>, IASet
    {
        public AList()
        {
        }

        public AList(ICollection<katum> coll)
            : base(coll)
        {
        }

        public katum a0
        {
            // An empty list reads as null; the setter overwrites index 0 and so needs at least one
            // element.
            get { return Count <= 0 ? null : this[0]; }
            set { this[0] = value; }
        }

        public katum Find(katum aa0)
        {
            // The lambda selects List<T>.Find, which returns the first element whose a0 is aa0, or
            // null.
            return Find(a => a.a0 == aa0);
        }

        public new bool Add(katum item)
        {
            base.Add(item);
            return true;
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
