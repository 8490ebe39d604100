using TelreVo.Datum.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelreVo.Datum.Concrete
{
    /// <summary>
    /// Instance list with two lazy lookups that are never serialized: instances owned by the node,
    /// keyed by O under Koec, and a set of instances owned elsewhere.
    /// </summary>
    [Serializable]
    class InstListDict : List<katum>, IInstList
    {
        public katum owner { get; set; }
        [NonSerialized]
        Dictionary<object, katum> _Dict;
        [NonSerialized]
        HashSet<katum> _nonNativeSet;
        public InstListDict(IInstList source) : base(source) 
        {
            this.owner = source.owner;
        }
        public katum Find(object o)
        {
            // The first lookup builds the owned-instance index with a full pass.
            if (_Dict == null)
                ExpandDict();
            if (!_Dict.ContainsKey(o))
                return null;
            return _Dict[o];
        }
        /// <summary>
        /// Owned items are matched by value through Find, so a different instance with an equal O
        /// also counts as contained.
        /// </summary>
        public new bool Contains(katum item)
        {
            if (item.a0 == owner)
                return Find(item.O) != null;
            if (_nonNativeSet == null)
                ExpandNonNativeSet();
            return _nonNativeSet.Contains(item);
        }
        public new void Add(katum item)
        {
            if (item.a0 == owner)
            {
                // Dictionary.Add throws when an owned item with an equal O is already indexed.
                if (_Dict != null)
                    _Dict.Add(item.O, item);
            }
            else
            {
                if (_nonNativeSet != null)
                    _nonNativeSet.Add(item);
            }
            base.Add(item);
        }
        public new void Remove(katum item)
        {
            if (item.a0 == owner)
            {
                if (_Dict != null)
                    _Dict.Remove(item.O);
            }
            else
            {
                if (_nonNativeSet != null)
                    _nonNativeSet.Remove(item);
            }
            base.Remove(item);
        }

        public new void Compact()
        {
            _Dict = null;
            _nonNativeSet = null;
        }
        public new void Expand()
        {
            ExpandDict();
            ExpandNonNativeSet();
        }
        public void ExpandDict()
        {
            // The key comparer is Koec, the same equality Find uses in the other lists. Duplicate
            // O values among owned items make this throw.
            _Dict = new Dictionary<object, katum>(new Koec());
            foreach (var item in this)
            {
                if (this.owner == item.a0)
                    _Dict.Add(item.O, item);
            }
        }
        public void ExpandNonNativeSet()
        {
            _nonNativeSet = new HashSet<katum>();
            foreach (var item in this)
            {
                if (this.owner != item.a0)
                    _nonNativeSet.Add(item);
            }
        }
        public bool Move(int from, int to) { return InstList.Move(this, from, to); }
        public bool Swap(int index1, int index2) { return InstList.Swap(this, index1, index2); }
    }
}
