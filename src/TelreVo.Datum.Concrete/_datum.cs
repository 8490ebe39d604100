using TelreVo.Datum.Abstract;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelreVo.Datum.Concrete 
{
    /// <summary>
    /// Concrete datum that forwards node operations to a NodeACVI. Each mutating call can return a
    /// different storage object, which replaces _i.
    /// </summary>
    [Serializable]
    public class _datum : datum
    {
        private NodeACVI _i;

        public _datum(katum a0, int id) 
        {
            // Storage starts as a _NodeACV holding a0 as its first A entry. The returned node is
            // not kept here, unlike in AAdd.
            this._i = new _NodeACV();
            this._i.NodeAAdd(a0);
            base.id = id;
        }

        #region node members
        public override katum a0 { get { return _i.a0; } }
        public override IEnumerable<katum> A { get { return _i.A; } }
        public override IEnumerable<datum> Cd { get { return _i.Cd; } }
        public override IEnumerable<datum> Vd { get { return _i.Vd; } }
        public override IEnumerable<katum> I { get { return node<datum, katum>.IFromA(this.A); } }
        public override int countA { get { return _i.countA; } }
        public override int countCd { get { return _i.countCd; } }
        public override int countVd { get { return _i.countVd; } }
        public override int countI { get { return this.I.Count(); } }
        public override bool hasA(katum item) { return _i.hasA(item); }
        public override bool hasCd(datum item) { return _i.hasCd(item); }
        public override bool hasVd(datum item) { return _i.hasVd(item); }
        public override bool hasI(katum item) { return this.I.Contains(item); }
        public override bool moveI(int from, int to) { return false; }
        public override bool swapI(int index1, int index2) { return false; }
        public override katum findA(katum aa0) { return _i.findA(aa0); }
        #endregion node members
        #region node protected members
        public override void compact() { _i.compact(); }
        public override void expand() { _i.expand(); }
        public override void a_a0_changed(katum a, katum old_a0) { _i.a_a0_changed(a, old_a0); }
        protected override void A0Set(katum new_a0)
        {
            _i.NodeA0Set(new_a0);
        }
        /// <summary>
        /// The storage may switch to another representation as items are added or removed, so the
        /// returned node must always be reassigned.
        /// </summary>
        protected override void AAdd(katum item) { _i = _i.NodeAAdd(item); }
        protected override void CAdd(datum item) { _i = _i.NodeCAdd(item); }
        protected override void VAdd(datum item) { _i = _i.NodeVAdd(item); }
        protected override void IAdd(katum item) { }
        protected override void ARemove(katum item) { _i = _i.NodeARemove(item); }
        protected override void CRemove(datum item) { _i = _i.NodeCRemove(item); }
        protected override void VRemove(datum item) { _i = _i.NodeVRemove(item); }
        protected override void IRemove(katum item) { }
        #endregion node protected members
    }
}
