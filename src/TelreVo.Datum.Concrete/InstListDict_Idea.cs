using TelreVo.Datum.Abstract;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TelreVo.Datum.Concrete
{
    /// <summary>
    /// Variant whose index is kept current lazily: Add only appends, and Find indexes the tail that
    /// is not yet covered.
    /// </summary>
    [Serializable]
    class InstListDict_Idea : List<katum>, IInstList
    {
        public katum owner { get; set; }
        [NonSerialized]
        Dictionary<object, katum> _Dict;
        public InstListDict_Idea(IList<katum> list) : base(list) { }
        public katum Find(object o)
        {
            if (_Dict == null)
                Expand();
            else if (_Dict.Count < this.Count)
            {
                // Assumes the unindexed items are exactly the newest ones at the end of the list.
                // Items that were removed, moved or swapped break this assumption.
                for (int ithing = _Dict.Count; ithing < Count; ithing++)
                    _Dict.Add(this[ithing].O, this[ithing]);
            }
            if (!_Dict.ContainsKey(o))
                return null;
            return _Dict[o];
        }
        public new void Add(katum item)
        {
            base.Add(item);
        }
        public new void Remove(katum item)
        {
            if (_Dict != null && _Dict.ContainsKey(item.O))
                _Dict.Remove(item.O);
            base.Remove(item);
        }

        public new void Compact()
        {
            _Dict = null;
        }
        public new void Expand()
        {
            // Unlike InstListDict, every item is indexed whatever its owner, and duplicate O
            // values throw.
            _Dict = new Dictionary<object, katum>(new Koec());
            foreach (var item in this)
                _Dict.Add(item.O, item);
        }
        public bool Move(int from, int to) { return InstList.Move(this, from, to); }
        public bool Swap(int index1, int index2) { return InstList.Swap(this, index1, index2); }
    }
}
