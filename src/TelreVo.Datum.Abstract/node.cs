using System;
using System.Collections.Generic;
using System.Linq;

namespace TelreVo.Datum.Abstract
{
    [Serializable]
    abstract public class node<TD, TK> : Inode<TD, TK>
     where TD : node<TD, TK>
    where TK : TD, IHasObject
    {
        /// <summary>
        /// Static, so one flag covers every node of the same constructed TD, TK; while true each
        /// uppercase mutator throws before touching storage or counters.
        /// </summary>
        public static bool PreventWrite { get; set; }

        public abstract IEnumerable<TK> A { get; }

        public abstract IEnumerable<TD> Cd { get; }

        public abstract IEnumerable<TD> Vd { get; }

        public abstract IEnumerable<TK> I { get; } 

        /// <summary>
        /// Lazy: no set is read until the result is enumerated, and each enumeration restarts from
        /// basicSet.
        /// </summary>
        public IEnumerable<T> scan<T>(ScanConditions<TD> sc)
            where T: TD
        {
            BasicSetType s = sc.s;
            // A and Cd scans drop katum nodes with no A; Cd and Vd scans may stop at katum nodes.
            bool up = s == BasicSetType.A || s == BasicSetType.Cd;
            bool cv = s == BasicSetType.Cd || s == BasicSetType.Vd;
            IEnumerable<TD> d = basicSet(s);
            if (d == null) yield break;
            Access1<AQueue<TD>, TD> q = new Access1<AQueue<TD>, TD>();
            q.add(d);
            while (q.count > 0)
            {
                TD k = q.get();
                // conditionToEnd ends the whole scan before the matching node is yielded.
                if (sc.conditionToEnd != null && sc.conditionToEnd(k)) yield break;
                bool is_katum = k is katum;
                // Such a katum is neither yielded nor expanded.
                if (is_katum && up && k.countA == 0)
                    continue;
                if (sc.conditionToYield == null || sc.conditionToYield(k))
                {
                    // Each yielded node must be a T, or the cast throws InvalidCastException.
                    yield return (T)k;
                    // With first set, a yielded node is not expanded, so nothing below a match is
                    // reached through it.
                    if (sc.first) continue;
                }
                // By default CV_StopAtObject is true, making a katum a leaf in Cd and Vd scans.
                if (cv && is_katum && sc.CV_StopAtObject)
                    continue;
                if (sc.conditionToStopExpansion == null || !sc.conditionToStopExpansion(k))
                {
                    // Expansion reads the same set kind from k, so an A scan follows A of A and so
                    // on.
                    IEnumerable<TD> e = k.basicSet(s);
                    if (e != null)
                        q.add(e);
                }
            }
        }

        public void act<T>(ScanConditions<TD> sc, Action<T> action)
        where T : TD
        {
            foreach (T d in scan<T>(sc))
                action(d);
        }


        public abstract int countA { get; }

        public abstract int countCd { get; }

        public abstract int countVd { get; }

        public abstract int countI { get; }

        public abstract bool moveI(int from, int to);

        /// <summary>
        /// BasicSetType has four values, so null only comes from a cast integer, and scan then
        /// yields nothing.
        /// </summary>
        public virtual IEnumerable<TD> basicSet(BasicSetType s)
        {
            switch (s)
            {
                case BasicSetType.A: return A;
                case BasicSetType.Cd: return Cd;
                case BasicSetType.Vd: return Vd;
                case BasicSetType.I: return I;
                default: return null;
            }
        }

        public abstract bool swapI(int index1, int index2);

        /// <summary>
        /// Default conditions: every reachable node of that kind, with katum leaves in Cd and Vd
        /// scans.
        /// </summary>
        public virtual IEnumerable<TK> Ax =>
            scan<TK>(new ScanConditions<TD>(BasicSetType.A));

        public virtual IEnumerable<TD> Cdx =>
            scan<TD>(new ScanConditions<TD>(BasicSetType.Cd));

        public virtual IEnumerable<TD> Vdx =>
            scan<TD>(new ScanConditions<TD>(BasicSetType.Vd));

        public virtual IEnumerable<TK> Ix =>
            scan<TK>(new ScanConditions<TD>(BasicSetType.I));

        public abstract bool hasA(TK item);

        public abstract bool hasCd(TD item);

        public abstract bool hasVd(TD item);

        public abstract bool hasI(TK item);

        public abstract TK findA(TK aa0);

        /// <summary>
        /// Net counts of completed add and delete wrappers, shared by all nodes of this constructed
        /// type; A0SET changes none.
        /// </summary>
        private static long _attributeCount, _instances, _classes, _values;

        public static long attributeCount => _attributeCount;

        public static long instances => _instances;

        public static long classes => _classes;

        public static long values => _values;

        public abstract void compact();

        public abstract void expand();

        /// <summary>
        /// Raised by VADD with true and VDEL with false, after storage changes, passing this node
        /// and the item.
        /// </summary>
        public static Action<bool, TD, TD> onV { get; set; }

        /// <summary>
        /// Raised only by IDEL, with false.
        /// </summary>
        public static Action<bool, TK, TK> onI { get; set; }

        protected internal void A0SET(TK newa0)
        {
            // The check comes first, so a blocked write leaves storage and counters untouched.
            if (PreventWrite) StopWrite();
            A0Set(newa0);
 
        }

        protected internal void AADD(TK item)
        {
            if (PreventWrite) StopWrite();
            AAdd(item);
            // Counting after the hook means a throwing hook leaves the count unchanged.
            _attributeCount++;
        }

        protected internal void CADD(TD item)
        {
            if (PreventWrite) StopWrite();
            CAdd(item);
            _classes++;
        }

        protected internal void VADD(TD item)
        {
            if (PreventWrite) StopWrite();
            VAdd(item);
            _values++;
            if (onV != null) onV(true, (TD)this, item);
        }

        protected internal void IADD(TK item)
        {
            if (PreventWrite) StopWrite();
            IAdd(item);
            _instances++;
        }


        protected internal void ADEL(TK item)
        {
            if (PreventWrite) StopWrite();
            ARemove(item);
            _attributeCount--;
        }

        protected internal void CDEL(TD item)
        {
            if (PreventWrite) StopWrite();
            CRemove(item);
            _classes--;
        }

        protected internal void VDEL(TD item)
        {
            if (PreventWrite) StopWrite();
            VRemove(item);
            _values--;
            if (onV != null) onV(false, (TD)this, item);
        }


        protected void IDEL(TK item)
        {
            if (PreventWrite) StopWrite();
            IRemove(item);
            _instances--;
            // this must be a TK, or the cast throws InvalidCastException.
            if (onI != null) onI(false, (TK)this, item);
        }

        private void StopWrite()
        {
            throw new Exception("Write is not allowed.");
        }

        public abstract void a_a0_changed(katum item, katum old_a0);

        protected internal abstract void A0Set(TK new_a0);

        protected internal abstract void AAdd(TK item);


        protected internal abstract void CAdd(TD item);


        protected internal abstract void VAdd(TD item);


        protected abstract void IAdd(TK item);


        protected internal abstract void ARemove(TK item);


        protected internal abstract void CRemove(TD item);


        protected internal abstract void VRemove(TD item);


        protected abstract void IRemove(TK item);

        /// <summary>
        /// Starts from the attribute with the fewest instances to keep the filtering small, then
        /// keeps the instances carrying every other attribute. Aggregate throws on an empty dA,
        /// duplicates collapse in the set, and a null I of the shortest reads as empty.
        /// </summary>
        protected static IEnumerable<TK> IFromA(IEnumerable<TK> dA)
        {
            HashSet<TK> A1 = new HashSet<TK>(dA);
            TK shortest = A1.Aggregate((curr, a) =>
            a.countI < curr.countI ? a : curr
            );
            A1.Remove(shortest);
            // Example: attributes a, b, c with countI 5, 2 and 9 pick b, leave {a, c} in A1, and
            // keep b's instances whose A holds both.
            return (shortest.I ?? Enumerable.Empty<TK>()).Where(i => A1.IsSubsetOf(i.A));
        }

        /// <summary>
        /// Picks the attribute with the fewest instances as in IFromA but keeps it in A1, then
        /// scans its Vd. For Ux and Cx a value qualifies when its A lies within A1; for Lx and Vx
        /// when its A contains all of A1. Ux appends the attributes themselves, and Lx appends the
        /// shortest's instances holding all of A1. pd is evaluated lazily during enumeration.
        /// </summary>
        protected static IEnumerable<TD> CalcSetFromA(IEnumerable<TK> dA, XSetType xt)
        {
            HashSet<TK> A1 = new HashSet<TK>(dA);
            TK shortest = A1.Aggregate((curr, a) =>
            a.countI < curr.countI ? a : curr
            );
            Predicate<TD> pd = v =>
                xt == XSetType.Ux || xt == XSetType.Cx ? A1.IsSupersetOf(v.A) : A1.IsSubsetOf(v.A);
            IEnumerable<TD> iVx = shortest.scan<TD>(new ScanConditions<TD>(BasicSetType.Vd, conditionToYield: pd));
            switch (xt)
            {
                case XSetType.Cx: return iVx;
                case XSetType.Vx: return iVx;
                case XSetType.Ux: return iVx.Concat(A1);
                case XSetType.Lx: return iVx.Concat(shortest.I.Where(i => A1.IsSubsetOf(i.A)));
            }
            return null;
        }

        protected enum XSetType : int { Lx, Vx, Ux, Cx }
    }

    /// <summary>
    /// Fields are internal, so outside the assembly they are set only through the constructor.
    /// </summary>
    public class ScanConditions<TD>
    {
        internal BasicSetType s;
        internal bool first;
        internal bool CV_StopAtObject = true;
        internal Predicate<TD> conditionToYield;
        internal Predicate<TD> conditionToStopExpansion;
        internal Predicate<TD> conditionToEnd;
        public ScanConditions(BasicSetType s,
            bool first = false,
            Predicate<TD> conditionToYield = null,
            bool CV_StopAtObject = true,
            Predicate<TD> conditionToStopExpansion = null,
            Predicate<TD> conditionToEnd = null)
        {
            this.s = s;
            this.first = first;
            this.CV_StopAtObject = CV_StopAtObject;
            this.conditionToEnd = conditionToEnd;
            this.conditionToStopExpansion = conditionToStopExpansion;
            this.conditionToYield = conditionToYield;
        }
    }
}
