using TelreVo.Datum.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace TelreVo.Datum.Concrete
{
    /// <summary>
    /// Set of katum that can look members up by their a0. The a0 index is built only on demand and
    /// is never serialized, so after loading it starts out absent.
    /// </summary>
    [Serializable]
    class ASetDict : HashSet<katum>, IASet, ISerializable
    {
        private katum _a0;
        public katum a0
        {
            get { return _a0; }
            set { Remove(_a0); Add(value); _a0 = value; }
        }
        [NonSerialized]
        private Dictionary<katum, katum> _Dict;
        /// <summary>
        /// Deserialization constructor. Members go through the Add below, but _Dict is still null
        /// here, so no index entries are made until Expand runs.
        /// </summary>
        public ASetDict(SerializationInfo info, StreamingContext context)
        {
            _a0 = (katum)info.GetValue("a0", typeof(katum));
            foreach (var thing in (katum[])info.GetValue("array", typeof(katum[])))
            {
                Add(thing);
            }
        }
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("a0", _a0, typeof(katum));
            // Members are written as a plain array because the base HashSet state is replaced by
            // this custom form.
            info.AddValue("array", this.ToArray<katum>(), typeof(katum[]));
        }
        public ASetDict(IASet iaset) : base(iaset) 
        {
            this._a0 = iaset.a0;
        }
        /// <summary>
        /// A null aa0 is looked up as the member datum.thing rather than in the index. When the
        /// index is absent the first call builds it, so that call costs a full pass over the set.
        /// </summary>
        public katum Find(katum aa0)
        {
            if (aa0 == null)
            {
                if (!base.Contains(datum.thing))
                    return null;
                else
                    return datum.thing;
            }
            if (_Dict == null)
                Expand();
            if (!_Dict.ContainsKey(aa0))
                return null;
            return _Dict[aa0];
        }
        /// <summary>
        /// Hides HashSet.Add, so calls made through a HashSet or interface reference skip the index
        /// update. When two members share an a0, the first one indexed stays the entry.
        /// </summary>
        public new bool Add(katum item) 
        {
            if (_Dict != null && item.a0 != null && !_Dict.ContainsKey(item.a0))
                _Dict.Add(item.a0, item);
            return base.Add(item);
        }
        /// <summary>
        /// If another member with the same a0 remains, the index entry is moved to it rather than
        /// dropped. This keeps Find returning a member while any member with that a0 exists.
        /// </summary>
        public new bool Remove(katum item) 
        {
            katum replacement = null;
            foreach (var _item in this)
            {
                if (_item != item && _item.a0 == item.a0)
                {
                    replacement = _item;
                    break;
                }
            }
            if (_Dict != null && item.a0 != null)
            {
                if (replacement != null)
                    _Dict[item.a0] = replacement;
                else
                    _Dict.Remove(item.a0);
            }
            return base.Remove(item); 
        }

        public new void Compact() 
        {
            _Dict = null;
        }
        /// <summary>
        /// Rebuilds the index from scratch. Where members share an a0, the one met first in
        /// enumeration order wins.
        /// </summary>
        public new void Expand() 
        {
            _Dict = new Dictionary<katum, katum>(this.Count);
            foreach (var item in this)
            {
                if (item.a0 != null)
                    if (!_Dict.ContainsKey(item.a0))
                        _Dict.Add(item.a0, item);
            }
        }

        /// <summary>
        /// Called after a member's a0 changes, so the index is rebuilt: the old a0 stays indexed
        /// while another member has it, and the new a0 is indexed unless a member already is.
        /// </summary>
        public void a_a0_changed(katum a, katum old_a0)
        {
            if (_Dict == null)
                return;
            Expand();
        }
    }
}
