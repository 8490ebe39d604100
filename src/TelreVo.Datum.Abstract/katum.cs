/*
 * Implements a graph node that carries one typed value (O) and links to an owner node (a0),
 * attribute nodes (A), instance nodes (I) and composite datums. Callers find or create values
 * under an owner with find/get, make a node an instance of an attribute with is/isnot/set, and
 * record time-stamped snapshots with now. Property reads (of, sof, the indexers) search the
 * asked-for datum first, then its ancestors, and run any stored function to produce the value.
 * tokatum and todatum turn a datum into a node and back by copying its links before removing the
 * old object. Shared static state: the Validate switch, katumCount and the onI notification, fired
 * with (true, owner, new) after creations and links.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace TelreVo.Datum.Abstract
{
    /// <summary>
    /// Subclasses supply O, OTypeCode, atI and findI; every other member here is built on those
    /// four.
    /// </summary>
    [Serializable]
    public abstract class katum : datum, IHasObject, Ikatum
    {
        public static double epsilon = 0.000001;
        /// <summary>
        /// Incremented by NewKatum (so also by get and tokatum) and decremented by remove.
        /// </summary>
        public static int katumCount = 0;

        #region interface

        // interface:
        // fields
        public abstract object O { get; }
        public abstract TypeCode OTypeCode { get; }
        // as methods
        public bool asBool { get => (bool)(@as(TypeCode.Boolean) ?? false); }      // = Convert.ToBoolean(O);
        public sbyte asSbyte { get => (sbyte)(@as(TypeCode.SByte) ?? (sbyte)0); }       // = Convert.ToSByte(O);
        public byte asByte { get => (byte)(@as(TypeCode.Byte) ?? (byte)0); }        // = Convert.ToByte(O);
        public char asChar { get => (char)(@as(TypeCode.Char) ?? '\0'); }       // = Convert.ToChar(O);
        public short asShort { get => (short)(@as(TypeCode.Int16) ?? (short)0); }      // = Convert.ToInt16(O);
        public ushort asUshort { get => (ushort)(@as(TypeCode.UInt16) ?? (ushort)0); }     // = Convert.ToUInt16(O);
        public int asInt { get => (int)(@as(TypeCode.Int32) ?? 0); }        // = Convert.ToInt32(O);
        public uint asUint { get => (uint)(@as(TypeCode.UInt32) ?? 0u); }       // = Convert.ToUInt32(O);
        public long asLong { get => (long)(@as(TypeCode.Int64) ?? 0L); }       // = Convert.ToInt64(O);
        public ulong asUlong { get => (ulong)(@as(TypeCode.UInt64) ?? 0UL); }      // = Convert.ToUInt64(O);
        public float asFloat { get => (float)(@as(TypeCode.Single) ?? 0f); }      // = Convert.ToSingle(O);
        public double asDouble { get => (double)(@as(TypeCode.Double) ?? 0d); }     // = Convert.ToDouble(O);
        public decimal asDecimal { get => (decimal)(@as(TypeCode.Decimal) ?? 0m); }    // = Convert.ToDecimal(O);
        public DateTime asDateTime { get => (DateTime)(@as(TypeCode.DateTime) ?? DateTime.MinValue); }   // = Convert.ToDateTime(O);
        /// <summary>
        /// A numeric value is turned into text by Convert.ChangeType. A DateTime value that is not
        /// a time yields "", because DateTime is excluded by isConvertible.
        /// </summary>
        public string asString { get => (string)(@as(TypeCode.String) ?? ""); }     // = Convert.ToString(O);
        public function asFunction
        {
            get
            {
                // Only a value whose type code is Object can be a function: either a function
                // instance itself or an IFunction that exposes one. Anything else yields null.
                var o = O;
                if (Convert.GetTypeCode(o) != TypeCode.Object)
                    return null;

                function f = o as function;
                if (f != null) return f;
                IFunction ifunction = o as IFunction;
                return ifunction?.Function;

            }

        }
        public object @as(TypeCode tc)
        {
            // The checks run in this order. An exact type match returns O unchanged. A time
            // answers a DateTime request with its Time. Only bool, char and numeric sources go
            // through Convert.ChangeType. Strings, DateTime and objects return null for any other
            // target.
            if (OTypeCode == tc) return O;
            if (tc == TypeCode.DateTime && O is time) return ((time)O).Time;
            if (isConvertible(OTypeCode)) return Convert.ChangeType(O, tc);
            return null;
        }

        private static bool isConvertible(TypeCode tc)
        {
            // Lists the source type codes that @as refuses to hand to Convert.ChangeType.
            switch (tc)
            {
                case TypeCode.Empty:
                case TypeCode.Object:
                case TypeCode.DateTime:
                case TypeCode.String:
                    return false;
                default:
                    return true;
            }
        }

        public override bool Iskatum { get => true; }

        public override string path_(char delimiter)
        {
            // Appends this node's value, as asString, to the base path, separated by the
            // delimiter.
            return base.path_(delimiter) + delimiter.ToString() + asString;
        }

        public override string ToString()
        {
            // There are three forms: "(owner @ time)" for snapshots, "f(owner)" for functions, and
            // "(owner|value)" otherwise. Only the last form checks a0 for null.
            if (O is time)
                return string.Format("({0} @ {1})", a0.O, O);
            if (O.GetType() == typeof(function))
                return string.Format("f({0})", a0.O);
            return string.Format("({0}|{1})", a0 == null ? "null" : a0.O, O);
        }

        #endregion
        #region atributos

        /// <summary>
        /// The candidates from CxFromA are passed to Cover, which shapes the final set.
        /// </summary>
        protected IEnumerable<datum> CFromA { get => Cover(CxFromA(A), true, null); }
        //    getter:
        //          x  such that  x ⊇ A  and  there is no  y ⊃ x  such that  x ⊇ A
        //      (all datums to which has added all my attributes, but not any datum that only to which got a subset of my attributes, without this subsets)
        protected static IEnumerable<datum> CxFromA(IEnumerable<katum> attributes)
        {
            // Attributes are deduplicated through the set. Each datum reachable from a pending
            // attribute is yielded when all of its attributes lie within the given set. The
            // attributes that this datum Is are then dropped from the pending list, so they are
            // not used again as starting points.
            var Aset = new HashSet<katum>(attributes);
            var Alist = Aset.ToList();
            while (Alist.Count > 0)
            {
                var Att = Alist[0];
                Alist.Remove(Att);
                foreach (var d in Att.Vdx.Where(v => Aset.IsSupersetOf(v.A)))
                {
                    RemoveAttributesOf(d, Alist);
                    yield return d;
                }
            }
        }
        private static void RemoveAttributesOf(datum c, List<katum> Alist)
        {
            int i = 0;
            // The index advances only when nothing is removed, because List.Remove shifts the
            // later items down into slot i.
            while (Alist.Count > 0 && Alist.Count > i)
            {
                var Att = Alist[i];
                if (c.Is(Att))
                    Alist.Remove(Att);
                else i++;
            }
        }

        #endregion

        //validation
        private static bool _Validate = true;
        /// <summary>
        /// A global switch. When false, AddInstance skips the Is checks for every node.
        /// </summary>
        protected internal static bool Validate { get => _Validate; set { _Validate = value; } }

        //instances methods
        internal virtual int AddInstance(katum i, bool check = true, bool isTimeInstance = false)
        {
            // Returns 1 for an existing link, -1 when validation finds that this node already Is
            // i, and 0 when a link is made. Time snapshots skip the duplicate check.
            if (!isTimeInstance)
                if (hasI(i))
                    return 1;

            // Validation needs all three conditions. Snapshot links are never validated, so they
            // can repeat values freely.
            var validate = Validate & check & !isTimeInstance;

            if (validate)
            {
                // If i already Is this, nothing is linked and 1 is returned. If this already Is i,
                // the reverse link would be made, so -1 is returned instead.
                if (i.Is(this)) return 1;
                if (Is(i)) return -1;
            }
            r2bind_kk(this, i, validate);
            // Listeners hear only about links actually made, not about the rejected cases above.
            if (onI != null) onI(true, this, i);
            return 0;
        }

        internal virtual void RemoveInstance(katum i)
        {
            unbind_kk(this, i);
        }
        //instances methods//construct
        protected virtual katum<T> NewKatum<T>(T o)
        {
            // The factory creates the node, and IADD registers it as one of this node's instances.
            // The caller fires onI.
            katum<T> k = _atum.newkatum<T>(this, o);
            katumCount++;
            IADD(k);
            return k;
        }
        //instances methods//construct
        protected virtual datum NewDatum(katum[] Attributes)
        {
            datum d = _atum.newdatum(this);
            datum.datumCount++;
            var a = new List<katum>(Attributes);
            // This node is placed first in the attribute list when it is absent, matching the
            // A.Skip(1) convention used elsewhere for the owner.
            if (!Attributes.Contains(this)) a.Insert(0, this);
            NewDatum(a, d);
            return d;
        }

        private void NewDatum(List<katum> dA2, datum d)
        {
            // Links to the surrounding datums are made before the attribute loop, which reads
            // d.Cd. The new datum itself is skipped in both directions.
            foreach (var v in Cover(dA2, XSetType.Vx))
                if (!ReferenceEquals(v, d)) r2bind_dd(d, v);
            foreach (var c in Cover(dA2, XSetType.Cx))
                if (!ReferenceEquals(c, d)) r2bind_dd(c, d);
            foreach (var k in dA2)
            {
                // An attribute already implied by a linked container is only recorded on d (AADD)
                // rather than bound both ways. The owner adds d to its own V only when no
                // container implies it.
                var isFromKd = (d.Cd != null && d.Cd.Any(c => c.Is(k)));
                if (k == this)
                {
                    if (!isFromKd) VADD(d);
                }
                else if (isFromKd)
                    d.AADD(k);
                else
                    r2bind_kd(k, d);
            }
        }

        private void NewTimeInstance()
        {
            // Creates a snapshot node holding the current clock value, as an instance of this
            // node.
            var t = NewKatum(new time(DateTime.Now));
            if (onI != null) onI(true, this, t);
            // The snapshot is made an instance of each of this node's attributes except its owner,
            // so it records the state at this moment. Duplicate and validation checks are skipped
            // through the isTimeInstance flag.
            foreach (var a in A)
                if (a != a0)
                    a.AddInstance(t, true, true);
        }

        //get methods
        public virtual katum get<T>(T obj)
        {
            bool isnew;
            return get(obj, out isnew);
        }
        public katum get<T>(T obj, out bool isnew)
        {
            isnew = false;
            if (obj == null)
                return null;
            // A node whose instances are time snapshots does not accept plain values, so it
            // returns null for any value that is not a time.
            if (countI > 0 && this[0].O is time && !(obj is time))
                return null;
            // Returns the existing node for an equal value. Only a miss creates one and raises
            // onI, with isnew set to true.
            katum k = find(obj);
            if (k == null)
            {
                isnew = true;
                k = NewKatum(obj);
                if (onI != null) onI(true, this, k);
            }
            return k;
        }
        public virtual datum getDatum(params katum[] attributes)
        {
            bool isnew;
            return getDatum(attributes, out isnew);
        }
        public virtual datum getDatum(katum[] attributes, out bool isnew)
        {
            isnew = false;
            if (attributes == null || attributes.Length == 0)
                return null;
            // An existing datum with exactly these attributes is reused. Otherwise a new datum is
            // built, with isnew true. A null or empty array returns null with isnew false.
            var d = findDatum(attributes);
            if (d != null)
                return d;
            isnew = true;
            return NewDatum(attributes);
        }

        //class methods
        //datum cast
        public static katum<T> tokatum<T>(ref datum d, T obj)
        {
            if (d == null || obj == null) return null;
            // Refuses to convert when the owner already holds a node with this value, so values
            // stay unique under one owner.
            if (d.a0.find(obj) != null) return null; //duplicate katum
            katum<T> k = d.a0.NewKatum(obj);
            // Copy must run before Replace, because Replace strips the datum's attributes from its
            // dependents and re-owns them. The datum is removed last and the ref becomes null.
            Copy(d, k);
            Replace(d, k); //remove after replace
            remove(ref d);
            if (onI != null) onI(true, k.a0, k);
            return k;
        }

        //katum cast
        //conversiones y análisis adyacentes (triángulo): A0, I0, V0
        //la unica que puede cambiar el puntero es Replace o Remove(esta no tiene referencia ref), el resto asigna (los exceptos serian los que vuelven a crear un nuevo katum o datum como Copy) principlamente, atrib. o en el mismo puntero.

        public static datum todatum(ref katum k)   // genera un conjunto que tiene todo el poder de la k (es poder completo)
        {
            if (k == null) return null;

            // Attributes, datums and instances are captured into arrays before remove, because
            // remove unlinks them from k.
            katum[] A = k.A.Skip(1).ToArray();
            datum[] V0 = k.Vdx.ToArray();
            var iset = k.I;
            katum[] I0 = iset == null ? null : iset.ToArray();
            var katumfrom = k.a0;
            // From here k is null. The loops below re-attach the captured attributes directly to
            // the former datums and instances.
            remove(ref k);

            foreach (var d in V0)
                foreach (var a in A)
                    r2bind_kd(a, d, true);

            if (I0 != null)
                foreach (var o in I0)
                    foreach (var a in A)
                        r2bind_kk(a, o, true);

            // Finds or builds the datum under the old owner with the captured attributes. A node
            // with no attributes beyond its owner yields null here, even though it has already
            // been removed.
            return katumfrom.getDatum(A);
        }
        public static void remove(ref katum to_delete)
        {
            if (to_delete == null) return;
            // Remove unlinks attributes and instances. The counter is then decremented and the
            // caller's reference cleared.
            to_delete.Remove();
            katumCount--;
            to_delete = null;
        }

        //instances & properties
        public virtual katum @is(katum attribute, bool check = true) { return _is(attribute, check, false); }
        /// <summary>
        /// This overload disables validation, so valid stays true.
        /// </summary>
        public virtual katum @is(katum attribute, out bool isnew) { var valid = true; return _is(attribute, false, false, out isnew, out valid); }
        /// <summary>
        /// This overload validates, and reports a -1 result from AddInstance as valid = false.
        /// </summary>
        public virtual katum @is(katum attribute, out bool isnew, out bool valid) { return _is(attribute, true, false, out isnew, out valid); }
        public virtual katum @is(params katum[] attributes) { return _is(attributes); }
        public virtual katum @is(IEnumerable<katum> attributes, bool check = true) { return _is(attributes, check); }
        private katum _is(IEnumerable<katum> attributes, bool check = true)
        {
            foreach (var attribute in attributes) @is(attribute, check);
            return this;
        }
        private katum _is(katum k, bool check, bool isTimeInstance, out bool isnew, out bool valid)
        {
            isnew = false;
            valid = true;

            if (k == null)
                return null;

            // The link is made from the attribute's side: attribute k gains this node as an
            // instance. A result of 1 leaves both flags unchanged.
            var val = k.AddInstance(this, check, isTimeInstance);
            if (val == 0)
                isnew = true;
            else if (val == -1)
                valid = false;

            return this;
        }
        private katum _is(katum k, bool check, bool isTimeInstance)
        {
            if (k == null)
                return null;

            k.AddInstance(this, check, isTimeInstance);
            return this;
        }
        public override bool seta0(katum new_a0) { return _seta0(new_a0); }

        private bool _seta0(katum new_a0)
        {
            var oldA0 = a0;
            // The node leaves the old owner's instance list before it joins the new one.
            if (oldA0 != null)
                oldA0.IDEL(this);
            A0SET(new_a0);
            new_a0.IADD(this);

            // Each instance is told about the owner change only when there was a previous owner,
            // that is, when the node moved rather than being placed.
            if (oldA0 != null)
                if (countI > 0)
                    foreach (var i in I)
                        i.a_a0_changed(this, oldA0);
            return true;
        }
        public katum set(katum attribute)
        {
            // The attribute's own owner acts as the property, so the attribute replaces any other
            // value of that kind on this node.
            return set(attribute.a0, attribute);
        }
        public katum set(katum property, katum attribute)
        {
            return _set(property, attribute);
        }
        katum _set(katum property, katum attribute, bool isTimeInstance = false)
        {
            if (property == null || attribute == null) return null;
            // Every current value of the property on this node is removed before the new one is
            // linked unvalidated, so a single value remains. ToArray is needed because _isnot
            // changes A during the loop.
            foreach (var av in property._ofs_ItemInheritance(this).ToArray())
                _isnot(av);
            _is(attribute, false, isTimeInstance);
            return this;
        }
        // now methods
        public virtual katum now(katum attribute) { return _now(attribute); }
        public virtual katum now(IEnumerable<katum> attributes) { return _now(attributes); }
        public virtual katum now(params katum[] attributes) { return _now(attributes); }
        katum _now(katum attribute)
        {
            if (attribute == null)
                return null;
            // A node whose instances are plain values cannot take snapshots. Only an empty node,
            // or one whose first instance is a time, proceeds.
            if (countI > 0)
                if (!(this[0].O is time))
                    return null;

            // The snapshot is taken before _set, so it keeps the attributes held before this
            // change.
            NewTimeInstance();
            _set(attribute.a0, attribute, true);
            return this;
        }
        katum _now(IEnumerable<katum> attributes)
        {
            if (attributes == null) return null;
            // One snapshot is shared by all the given attributes. Null entries are skipped.
            NewTimeInstance();
            foreach (var av in attributes.Where(av => av != null))
                _set(av.a0, av, true);
            return this;
        }
        //is not
        public katum isnot(katum attribute) { return _isnot(attribute); }
        public katum isnot(params katum[] attributes) { return _isnot(attributes); }
        public katum isnot(IEnumerable<katum> attributes) { return _isnot(attributes); }
        katum _isnot(katum attribute)
        {
            if (attribute == null)
                return null;
            // The owner link cannot be dropped through isnot; seta0 or Remove change it instead.
            if (attribute == a0)
                return null;

            // Unlinks only an existing instance. Either way the result is this node, so the call
            // cannot tell the two cases apart.
            if (attribute.hasI(this))
                attribute.RemoveInstance(this);

            return this;
        }
        katum _isnot(IEnumerable<katum> attributes)
        {
            foreach (var attribute in attributes) _isnot(attribute);
            return this;
        }
        //render

        public void doI(Action<katum> action, Predicate<katum> cond = null)
        {
            foreach (var i in I)
                if (cond == null || cond(i))
                    action(i);
        }
        public void doA(Action<katum> action, Predicate<katum> cond = null)
        {
            foreach (var a in A)
                if (cond == null || cond(a))
                    action(a);
        }

         public override IEnumerable<katum> A0
        {
            get
            {
                var cur = this;
                while (cur.a0 != null)
                {
                    // A snapshot's owner is not reported as an ancestor. For snapshot t under p
                    // under r the result is just r, while a plain node k under p under r yields p
                    // and then r.
                    if (!(cur.O is time))
                        yield return cur.a0;
                    cur = cur.a0;
                }
            }
        }
        void Remove()
        {
            // Attributes are snapshotted because isnot mutates A. Skip(1) keeps the owner link,
            // which is cut last.
            foreach (var att in A.Skip(1).ToArray())
                isnot(att);
            // Children owned by this node move up to this node's owner. Instances that merely use
            // it as an attribute are unlinked.
            if (I != null)
                foreach (var i in I.ToArray())
                    if (i.a0 == this)
                        i._seta0(a0);
                    else
                        i.isnot(this);
            a0.IDEL(this);
            A0SET(null);
        }
        static void Replace(datum d, katum newK)
        {
            var A = d.A.Skip(1).ToArray();
            // Each dependent datum loses the old datum's attributes and is re-owned by the new
            // node.
            foreach (var v in d.Vdx)
            {
                foreach (var a1 in A) v.ADEL(a1);
                v.seta0(newK);
            }
            // Instances, apart from the new node, lose the old attributes and are re-owned by the
            // new node.
            foreach (var item in d.I)
                if (item != newK)
                {
                    foreach (var a1 in A) unbind_kk(a1, item);
                    item.seta0(newK);
                }
        }
        static void Copy(datum d, katum newK)
        {
            // The new node inherits the datum's attributes and takes over its instances. Instances
            // sharing the new node's owner (its siblings) are not linked to it.
            foreach (var a1 in d.A.Skip(1)) r2bind_kk(a1, newK);
            foreach (var i in d.I)
                if (i != newK && i.a0 != newK.a0)
                    r2bind_kk(newK, i);
            if (d.Vd != null)
                foreach (var v in d.Vd) r2bind_kd(newK, v);
        }

        //instances

        // and
        public static IEnumerable<katum> andI(katum k1, katum k2)
        {
            // Instances of k2 whose owner is k1. A null instance set gives null, not an empty
            // sequence.
            if (k1 == null || k2 == null || k1.I == null || k2.I == null) return null;
            return k2.I.Where(i => i.a0 == k1);
        }
        public static IEnumerable<katum> andI(katum k, IEnumerable<katum> iset)
        {
            if (k == null || iset == null) return null;
            // Collects the instances of every node in iset that are owned by k. Nodes with no
            // instances contribute nothing.
            return iset.SelectMany(i => i.I ?? Enumerable.Empty<katum>()).Where(ii => ii.a0 == k);
        }
        public static IEnumerable<katum> andA(katum k1, katum k2)
        {
            if (k1 == null || k2 == null || k1.A == null || k2.A == null) return null;
            // Shared attributes are found by walking the smaller attribute list. For example, with
            // 10 and 3 attributes, only 3 hasA lookups run.
            if (k1.countA >= k2.countA)
                return k2.A.Where(k1.hasA);
            else
                return k1.A.Where(k2.hasA);

        }
        public static IEnumerable<katum> andA(katum k, IEnumerable<katum> aset)
        {
            if (k == null || aset == null || k.A == null) return null;
            return aset.Where(k.hasA);
        }

        //files
        public static bool save(string fileName, Action<int, int> progressOneSecond = null, Action<int> progressOnePercent = null) { return new Filer().Save(fileName, progressOneSecond, progressOnePercent); }
        /// <summary>
        /// These file members only create a Filer or call its static methods and return the result.
        /// </summary>
        public static bool load(string fileName, IAtum atum, bool runAutoStart = true, Action<int, int> progressOneSecond = null, Action<int> progressOnePercent = null) { return new Filer().Load(fileName, atum, runAutoStart, progressOneSecond, progressOnePercent); }
        public static katum<string> loadInsert(string fileName, katum hostRoot, string newRootName, bool runAutoStart = true, Action<int, int> progressOneSecond = null, Action<int> progressOnePercent = null) { return new Filer().LoadInsert(fileName, hostRoot, newRootName, runAutoStart, progressOneSecond, progressOnePercent); }
        public static bool serialize(string datumFileName, katum root = null) { return Filer.Serialize(datumFileName,root); }
        public static bool deserialize(string fileName, IAtum atum, bool runAutoStart = true) { return Filer.Deserialize(fileName, atum, runAutoStart); }
        public static katum<string> deserializeInsert(string fileName, katum hostRoot, bool runAutoStart = true) { return Filer.DeserializeInsert(fileName, hostRoot, runAutoStart); }

        //operators
        //is 
        public static katum operator +(katum k, katum a) { return k?.@is(a); }
        public static katum operator -(katum k, katum a) { return k?.isnot(a); }
        public static katum operator +(katum k, IEnumerable<katum> attributes) { return k?.@is(attributes); }
        public static katum operator -(katum k, IEnumerable<katum> attributes) { return k?.isnot(attributes); }
        /// <summary>
        /// Two nodes compare by reference, while the object and primitive overloads below compare
        /// the held value.
        /// </summary>
        public static bool operator ==(katum k1, katum k2) { return (object)k1 == (object)k2; }
        public static bool operator !=(katum k1, katum k2) { return (object)k1 != (object)k2; }
        /// <summary>
        /// k1 &lt; k2 reads as "k1 Is k2", and k1 &gt; k2 as "k2 Is k1".
        /// </summary>
        public static bool operator <(katum k1, katum k2) { return k1 != null && k1.Is(k2); }
        public static bool operator >(katum k1, katum k2) { return k1 != null && k2 != null && k2.Is(k1); }
        // equals & compare
        public static bool operator ==(katum k, object o) { return k != null && k.Equals<object>(o); }
        public static bool operator ==(katum k, bool o) { return k != null && k.Equals(o); }
        public static bool operator ==(katum k, byte o) { return k != null && k.Equals(o); }
        public static bool operator ==(katum k, sbyte o) { return k != null && k.Equals(o); }
        public static bool operator ==(katum k, char o) { return k != null && k.Equals(o); }
        public static bool operator ==(katum k, short o) { return k != null && k.Equals(o); }
        public static bool operator ==(katum k, ushort o) { return k != null && k.Equals(o); }
        public static bool operator ==(katum k, int o) { return k != null && k.Equals(o); }
        public static bool operator ==(katum k, uint o) { return k != null && k.Equals(o); }
        public static bool operator ==(katum k, long o) { return k != null && k.Equals(o); }
        public static bool operator ==(katum k, ulong o) { return k != null && k.Equals(o); }
        public static bool operator ==(katum k, float o) { return k != null && k.Equals(o); }
        public static bool operator ==(katum k, double o) { return k != null && k.Equals(o); }
        public static bool operator ==(katum k, decimal o) { return k != null && k.Equals(o); }
        public static bool operator ==(katum k, DateTime o) { return k != null && k.Equals(o); }
        public static bool operator !=(katum k, object o) { return k == null || !k.Equals<object>(o); }
        public static bool operator !=(katum k, bool o) { return k == null || !k.Equals(o); }
        public static bool operator !=(katum k, byte o) { return k == null || !k.Equals(o); }
        public static bool operator !=(katum k, sbyte o) { return k == null || !k.Equals(o); }
        public static bool operator !=(katum k, char o) { return k == null || !k.Equals(o); }
        public static bool operator !=(katum k, short o) { return k == null || !k.Equals(o); }
        public static bool operator !=(katum k, ushort o) { return k == null || !k.Equals(o); }
        public static bool operator !=(katum k, int o) { return k == null || !k.Equals(o); }
        public static bool operator !=(katum k, uint o) { return k == null || !k.Equals(o); }
        public static bool operator !=(katum k, long o) { return k == null || !k.Equals(o); }
        public static bool operator !=(katum k, ulong o) { return k == null || !k.Equals(o); }
        public static bool operator !=(katum k, float o) { return k == null || !k.Equals(o); }
        public static bool operator !=(katum k, double o) { return k == null || !k.Equals(o); }
        public static bool operator !=(katum k, decimal o) { return k == null || !k.Equals(o); }
        public static bool operator !=(katum k, DateTime o) { return k == null || !k.Equals(o); }
        /// <summary>
        /// Only an exact 1 or -1 from Koc.CompareStatic counts, so any other magnitude makes both
        /// operators false.
        /// </summary>
        public static bool operator >(katum k, object obj) { return k != null && k.CompareObjectTo(obj) == 1; }
        public static bool operator <(katum k, object obj) { return k != null && k.CompareObjectTo(obj) == -1; }

        // and
        public static IEnumerable<katum> operator &(katum k1, katum k2) { return andI(k1, k2); }
        public static IEnumerable<katum> operator |(katum k1, katum k2) { return andA(k1, k2); }
        public static IEnumerable<katum> operator &(katum k1, IEnumerable<katum> k2set) { return andI(k1, k2set); }
        public static IEnumerable<katum> operator |(katum k1, IEnumerable<katum> k2set) { return andA(k1, k2set); }
        public static katum operator &(katum k, object obj) { return k != null && obj != null ? k.find(obj) : null; }
        public static katum operator |(katum k, object obj) { return k != null && obj != null ? k.get(obj) : null; }
        public static katum operator &(katum k, function func) { return k != null && func != null ? k.find(func) : null; }
        public static katum operator |(katum k, function func) { return k != null && func != null ? k.get(func) : null; }
        public static katum operator &(katum k, bool o) { return k?.find(o); }
        public static katum operator &(katum k, byte o) { return k?.find(o); }
        public static katum operator &(katum k, sbyte o) { return k?.find(o); }
        public static katum operator &(katum k, char o) { return k?.find(o); }
        public static katum operator &(katum k, short o) { return k?.find(o); }
        public static katum operator &(katum k, ushort o) { return k?.find(o); }
        public static katum operator &(katum k, int o) { return k?.find(o); }
        public static katum operator &(katum k, uint o) { return k?.find(o); }
        public static katum operator &(katum k, long o) { return k?.find(o); }
        public static katum operator &(katum k, ulong o) { return k?.find(o); }
        public static katum operator &(katum k, float o) { return k?.find(o); }
        public static katum operator &(katum k, double o) { return k?.find(o); }
        public static katum operator &(katum k, decimal o) { return k?.find(o); }
        public static katum operator &(katum k, DateTime o) { return k?.find(o); }
        public static katum operator &(katum k, string o) { return k?.find(o); }
        public static katum operator |(katum k, bool o) { return k?.get(o); }
        public static katum operator |(katum k, byte o) { return k?.get(o); }
        public static katum operator |(katum k, sbyte o) { return k?.get(o); }
        public static katum operator |(katum k, char o) { return k?.get(o); }
        public static katum operator |(katum k, short o) { return k?.get(o); }
        public static katum operator |(katum k, ushort o) { return k?.get(o); }
        public static katum operator |(katum k, int o) { return k?.get(o); }
        public static katum operator |(katum k, uint o) { return k?.get(o); }
        public static katum operator |(katum k, long o) { return k?.get(o); }
        public static katum operator |(katum k, ulong o) { return k?.get(o); }
        public static katum operator |(katum k, float o) { return k?.get(o); }
        public static katum operator |(katum k, double o) { return k?.get(o); }
        public static katum operator |(katum k, decimal o) { return k?.get(o); }
        public static katum operator |(katum k, DateTime o) { return k?.get(o); }
        public static katum operator |(katum k, string o) { return k?.get(o); }
        // equals & compare
        public bool Equals<T>(T o) { return Koec.EqualsStatic(O, o); }
        /// <summary>
        /// Another node equals this one only when it is the same node, and a non-node datum never
        /// does. Any other object is compared with O. The hash comes from the base class.
        /// </summary>
        public override bool Equals(object obj) { return obj == null ? false : obj is katum ? ReferenceEquals(this, obj) : (obj is datum ? false : Koec.EqualsStatic(O, obj)); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public int CompareObjectTo(object obj) { return Koc.CompareStatic(O, obj); }

        //conversiones y análisis adyacentes (triángulo): A0, I0, V0

        //analytics methods "as"
        public katum at(int index) { return index < countI ? atI(index >= 0 ? index : countI + index) : null; }
        public abstract katum atI(int index);

        //find by katum methods
        public katum this[katum k, katum asa = null] { get => of(k, asa); set { if (value.Isa(this)) k.set(this, value); } }
        public katum this[datum d, katum asa = null] { get => of(d, asa); }
        public IEnumerable<katum> this[katum k, Predicate<katum> cond, katum asa = null] { get => sof(k, asa).Where(a => cond == null || cond(a)); set { foreach (var v in value) k.set(this, v); } }
        public IEnumerable<katum> this[datum d, Predicate<katum> cond, katum asa = null] { get => sof(d, asa).Where(a => cond == null || cond(a)); }

        public katum this[int index] => at(index);  // no es un atributo sino la posición conceptual. Si no está (no hay elementos en esa conceptual) retorna null

        public IEnumerable<katum> this[IEnumerable<katum> dset, katum asa = null, bool distinct = true] => of(dset, asa, distinct); // retorna una suerte de sub dset de dset por los valores de asa    

        //fundamentales
        public virtual katum of(datum item, katum asa = null) { return item?.a0 == null ? null : _of(item, asa); }
        public virtual katum ofx(datum item, katum asa = null) { return item?.a0 == null ? null : _of(item, asa, true); }
        public virtual IEnumerable<katum> sof(datum item, katum asa = null) { return _sfo(item, asa); }
        public virtual IEnumerable<katum> of(IEnumerable<katum> dset, katum asa = null, bool distinct = true) { return _of(dset, asa, distinct); }
        public virtual katum find<T>(T obj) { return obj != null ? findI(obj) : null; }
        public abstract katum findI(object obj);

        public virtual datum findDatum(params katum[] attributes)
        {
            // A lone attribute equal to this node cannot describe a datum, so the method returns
            // null.
            if (attributes == null || attributes.Length == 0) return null;
            if (attributes.Length == 1 && attributes[0] == this) return null;
            // Datums list this node among their attributes, so length adds one when it is absent.
            // For attributes {p, q}: length 3, so a datum with {this, p, q} matches, and a datum
            // with 4 attributes satisfies d.
            var length = attributes.Length + (attributes.Contains(this) ? 0 : 1);
            Predicate<datum> c = vx => vx.countA == length && attributes.All(vx.hasA);
            Predicate<datum> d = vx => vx.countA > length;
            // The first datum the scan returns is the result, or null when there is none.
            return this.scan<datum>(new ScanConditions<datum>(BasicSetType.Vd, true, c, true, d)).FirstOrDefault();
        }
        // tambien se accede como indexador

        public Dictionary<katum, IOrderedEnumerable<KeyValuePair<katum, int>>> InstanceSupport(IEnumerable<katum> items)  // key: instance
        {
            // For each item, maps the values of this property found on its instances to how many
            // instances carry each, most frequent first.
            return items.ToDictionary(item => item, item => _sof_instancesBySupport(item, true));
        }
        public IOrderedEnumerable<KeyValuePair<katum, int>> InstanceSupport(katum item)  // key: instance
        {
            return _sof_instancesBySupport(item, true);
        }

        private IEnumerable<katum> _sof_NoInheritance(datum item, bool itemInheritance)
        {
            // With inheritance on, any attribute that Isa this property counts. Otherwise only the
            // attribute equal to the item's owner counts.
            return item.A.Where(a => (itemInheritance ? a.Isa(this) : a == item.a0)).Select(av => Eval(av, item, null));
        }
        private IEnumerable<katum> _sof_instances(datum item, bool itemInheritance, bool distinct = true)
        {
            var instances = item.I0.SelectMany(i => _sof_NoInheritance(i, itemInheritance) ?? Enumerable.Empty<katum>());
            return distinct ? instances.Distinct() : instances;
        }

        private Dictionary<katum, int> _sof_instancesDict(datum item, bool itemInheritance)
        {
            var instances = new Dictionary<katum, int>();
            // Counts each value. For example, instances holding x, x and y give {x: 2, y: 1}.
            foreach (var i in _sof_instances(item, itemInheritance, false))
                if (instances.ContainsKey(i)) instances[i]++; else instances.Add(i, 1);
            return instances;
        }
        private IOrderedEnumerable<KeyValuePair<katum, int>> _sof_instancesBySupport(datum item, bool itemInheritance)
        {
            return _sof_instancesDict(item, itemInheritance).OrderByDescending(e => e.Value);
        }

        IEnumerable<katum> _ofs_ItemInheritance(datum item, datum originalItem = null)  // recibe los attributos que se definieron sobre el item, o sus casts ascendentes, que superen al actual (inheritance from item, return "aval" in it)
        {
            // Items without owner yield nothing. Functions are evaluated against originalItem when
            // given, so inherited values see the asking item.
            if (item?.a0 == null)
                yield break;
            foreach (var av in item.A.Where(a => a.Isa(this)))  // was o.a0 == this but includes casts as o-instance...
                yield return Eval(av, item, originalItem);
        }


        // toma un attributo, y retorna el o los aval correspondiente en o (key), para la propiedad laquo (quasto: quale)
        private katum _of_NoInheritance(datum item, datum originalItem = null, bool itemInheritance = false)
        {
            // A direct attribute found through findA is tried first. The Isa search runs only when
            // itemInheritance is set.
            katum aval = item.findA(this); // item.get where aval in item
            if (aval != null)
                return Eval(aval, item, originalItem);
            if (!itemInheritance)
                return null;
            aval = item.A.FirstOrDefault(a => a.Isa(this)); // item.get where aval hasA
            if (aval != null)
                return Eval(aval, item, originalItem);
            return null;
        }
        private katum _of_A_Inheritance(datum item, katum asa, bool itemInheritance, bool all)
        {
            katum aval = _of_NoInheritance(item, null, itemInheritance);
            if (aval != null) return aval;
            // When the item gives no value, its ancestors are tried in order: A0, or Ax when all
            // is set. If asa is given, asa and its ancestors are tried instead. Nodes without
            // owner are skipped, and the first hit is captured into aval.
            if ((asa == null
                ? (all ? item.Ax : item.A0).Where(a => a.a0 != null)
                : new List<katum> { asa }.Concat(all ? asa.Ax : asa.A0).Where(a => a.a0 != null)).Any(a0x => (aval = _of_NoInheritance(a0x, item, itemInheritance)) != null))
                return aval;
            return null;
        }
        private katum _of(datum item, katum asa, bool all = false)
        {
            // The direct-match pass runs over the whole ancestor chain before the Isa pass. An
            // exact value on an ancestor therefore wins over an Isa match on the item itself.
            return _of_A_Inheritance(item, asa, false, all) ?? _of_A_Inheritance(item, asa, true, all);
        }
        private katum Eval(katum aval, datum item, datum originalItem)
        {
            var f = aval.asFunction;
            if (f == null)
                return aval;
            // A stored function runs against the asking item when one is given, rather than
            // against the node that holds the function.
            return ExecuteFunction(aval, originalItem ?? item,f);

        }


        private katum ExecuteFunction(katum aval, datum item, function f)
        {
            // The function receives the holding node, this property and the item. A null result
            // gives null. A non-node result is found or created as an instance of the holding
            // node.
            object result = f.Invoke(aval, this, item);
            if (result == null) return null;
            if (!(result is katum)) return aval.get(result);
            return (katum)result;
        }

        private IEnumerable<katum> _sfo(datum item, katum asa, bool fromInstances = false) // [a] retorno todas las laquo de a + el inheritance de asa si fromInstances
        {
            if (item == null) yield break;
            if (item.a0 == null) yield break;
            var found = false;
            // The item's own values take priority. Once any are yielded, ancestors are not
            // consulted.
            foreach (var av in _ofs_ItemInheritance(item)) { found = true; yield return av; }
            if (found) yield break;
            // Inheritance_VD
            foreach (var ai in item.A0)
            {
                // Ancestors are tried one at a time, and the first ancestor with any value ends
                // the search.
                foreach (var a1 in _ofs_ItemInheritance(ai, item)) { found = true; yield return a1; }
                if (found) yield break;
            }
            // sof leaves fromInstances false, so the instance-support fallback is reached only
            // when a caller passes true.
            if (!fromInstances) yield break;
            // by instances
            foreach (var e in _sof_instancesBySupport(item, true))
                yield return e.Key;
        }
        private IEnumerable<katum> _of(IEnumerable<katum> dset, katum asa, bool distinct)
        {
            // Each item maps to its single property value, possibly null. With distinct on,
            // repeated values, nulls included, appear once.
            var dr = dset.Select(d => of(d, asa));
            return distinct ? dr.Distinct() : dr;
        }
    }
}
