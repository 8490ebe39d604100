/*
 * Hash-based IASet that tracks a distinguished element a0 alongside its members and serves Adder's
 * mid-sized collections. Replacing a0 swaps the old value for the new one, and removing the
 * current a0 clears it to null. Custom serialization stores a0 and the members as an array and
 * re-adds them on load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using TelreVo.Datum.Abstract;

namespace TelreVo.Datum.Concrete
{
    [Serializable]
    internal class ASet : HashSet<katum>, IASet, ISerializable
    {
        private katum _a0;
        public katum a0
        {
            get { return _a0; }
            // Order matters here: Remove clears _a0 when it removes the old value, so _a0 must be
            // assigned last.
            set { Remove(_a0); Add(value); _a0 = value; }
        }

        public ASet(SerializationInfo info, StreamingContext context)
        {
            _a0 = (katum) info.GetValue("a0", typeof (katum));
            var array = (katum[]) info.GetValue("array", typeof (katum[]));
            foreach (var katum in array)
            {
                Add(katum);
            }
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("a0", _a0, typeof (katum));
            info.AddValue("array", this.ToArray(), typeof (katum[]));
        }

        public ASet(IASet iaset) : base(iaset)
        {
            _a0 = iaset.a0;
        }

        public katum Find(katum aa0)
        {
            // A HashSet has no defined enumeration order, so when several members share the same
            // a0, which one is returned is not fixed.
            return this.FirstOrDefault(a => a.a0 == aa0);
        }

        public new bool Add(katum item)
        {
            return base.Add(item);
        }

        public new bool Remove(katum item)
        {
            if (_a0 == item)
            {
                _a0 = null;
            }
            return base.Remove(item);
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
