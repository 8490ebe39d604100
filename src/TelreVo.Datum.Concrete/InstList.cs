using TelreVo.Datum.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelreVo.Datum.Concrete
{
    /// <summary>
    /// Plain growable instance list with no index, so Find does a linear scan.
    /// </summary>
    [Serializable]
    class InstList : List<katum>, IInstList
    {
        public katum owner { get; set; }
        public InstList() : base() { }
        public InstList(IInstList source) : base(source) 
        {
            this.owner = source.owner;
        }
        public katum Find(object o)
        {
            // Matches only instances owned by this node whose O equals o under Koec.
            return Find((katum i) => { return this.owner == i.a0 && Koec.EqualsStatic(i.O, o); });
        }
        new public void Remove(katum item)
        {
            base.Remove(item);
        }

        public new void Compact() { }
        public new void Expand() { }
        /// <summary>
        /// Both indices must be valid before the removal. Insert then uses the shortened list, so
        /// to is read after the shift.
        /// </summary>
        internal static bool Move(IInstList list, int from, int to)
        {
            if (from < 0 || to < 0 || from >= list.Count || to >= list.Count)
                return false;
            katum item = list[from];
            list.RemoveAt(from);
            list.Insert(to, item);
            return true;
        }
        internal static bool Swap(IInstList list, int index1, int index2)
        {
            if (index1 < 0 || index2 < 0 || index1 >= list.Count || index2 >= list.Count)
                return false;
            katum swapBuf = list[index1];
            list[index1] = list[index2];
            list[index2] = swapBuf;
            return true;
        }
        public bool Move(int from, int to) { return Move(this, from, to); }
        public bool Swap(int index1, int index2) { return Swap(this, index1, index2); }
    }
}
