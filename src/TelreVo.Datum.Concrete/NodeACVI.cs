using System;
using TelreVo.Datum.Abstract;

namespace TelreVo.Datum.Concrete
{
    [Serializable]
    public abstract class NodeACVI : node<datum, katum>
    {
        public abstract katum a0 { get; }

        public abstract katum atI(int index);

        public abstract katum findI(object o);

        public abstract NodeACVI NodeA0Set(katum new_a0);

        public abstract NodeACVI NodeAAdd(katum item);

        public abstract NodeACVI NodeCAdd(datum item);

        public abstract NodeACVI NodeVAdd(datum item);

        public abstract NodeACVI NodeIAdd(katum item);

        public abstract katum IOwner { get; set; }

        protected override void A0Set(katum new_a0)
        {
            NodeA0Set(new_a0);
        }

        protected override void AAdd(katum item)
        {
            NodeAAdd(item);
        }

        protected override void CAdd(datum item)
        {
            NodeCAdd(item);
        }

        protected override void VAdd(datum item)
        {
            NodeVAdd(item);
        }

        protected override void IAdd(katum item)
        {
            NodeIAdd(item);
        }

        public abstract NodeACVI NodeARemove(katum item);

        public abstract NodeACVI NodeCRemove(datum item);

        public abstract NodeACVI NodeVRemove(datum item);

        public abstract NodeACVI NodeIRemove(katum item);

        protected override void ARemove(katum item)
        {
            NodeARemove(item);
        }

        protected override void CRemove(datum item)
        {
            NodeCRemove(item);
        }

        protected override void VRemove(datum item)
        {
            NodeVRemove(item);
        }

        protected override void IRemove(katum item)
        {
            NodeIRemove(item);
        }

        public NodeACVI Copy(NodeACVI source)
        {
            if (source.A != null)
            {
                foreach (var item in source.A)
                {
                    NodeAAdd(item);
                }
            }
            if (source.Cd != null)
            {
                foreach (var item in source.Cd)
                {
                    NodeCAdd(item);
                }
            }
            if (source.Vd != null)
            {
                foreach (var item in source.Vd)
                {
                    NodeVAdd(item);
                }
            }
            if (source.I != null)
            {
                // IOwner is copied once, right after the first instance item has been added, and
                // not at all when source.I is null or empty.
                var first = true;
                foreach (var item in source.I)
                {
                    NodeIAdd(item);
                    if (first)
                    {
                        IOwner = source.IOwner;
                        first = false;
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Adder.Compact accepts a null A or I.
        /// </summary>
        public override void compact()
        {
            Adder.Compact(this);
        }

        public override void expand()
        {
            Adder.Expand(this);
        }

        public override void a_a0_changed(katum item, katum old_a0)
        {
            Adder.a_a0_changed(this, item, old_a0);
        }
    }
}
