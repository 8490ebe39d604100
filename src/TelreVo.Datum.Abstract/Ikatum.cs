using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace TelreVo.Datum.Abstract
{
    /// <remarks>
    /// Removed IList (see
    /// http://msdn.microsoft.com/en-us/library/vstudio/s4ys34ea(v=VS.110).aspx   ) 
    /// since katum index determination may,
    /// with some effort, be made safely threadable
    /// (if even just partially),
    /// and C collections might otherwise be user-control-editable.
    /// Getting rid of IList is automatic. Getting rid of IEnumerable<datum> are automatic exchanges of iterating C with
    /// this[datum].
    /// </remarks>
    public interface Ikatum
    {
        /// <summary>
        /// Positional access by index; compare at and atI below.
        /// </summary>
        katum this[int index] { get; }
        /// <summary>
        /// Values for attribute d in this datum, or,
        /// if asa != null, the ith from the latest of asa in this attribute set.
        /// </summary>
        /// <param name="d">the attribute sought</param>
        /// <param name="asa">if non-null, ignores attributes not categorically an attribute in datum asa;
        /// and enumerates one value at a time, starting with the latest one.</param>
        katum this[datum d, katum asa = null] { get; }
        /// <summary>
        /// The only indexer with a setter for a single katum key; the datum-key form is read-only.
        /// </summary>
        katum this[katum k, katum asa = null] { get; set; }
        IEnumerable<katum> this[datum d, Predicate<katum> cond, katum asa = null] { get; }
        IEnumerable<katum> this[IEnumerable<katum> dset, katum asa = null, bool distinct = true] { get; }
        IEnumerable<katum> this[katum k, Predicate<katum> cond, katum asa = null] { get; set; }
        /// <summary>
        /// A0 is attribute a0... katum a0 is datum or its subtype,
        /// except a0 need not be null-valued.
        /// IEnumerable<katum> A0 are all attributes to datum assigned as A0x[datum].
        /// _Constraint_: Uniqueness serves the analogy to a proper attribute instance.
        /// </summary>
        IEnumerable<katum> A0 { get; }

        bool asBool { get; }
        byte asByte { get; }
        char asChar { get; }
        DateTime asDateTime { get; }
        decimal asDecimal { get; }
        double asDouble { get; }
        float asFloat { get; }
        function asFunction { get; }
        int asInt { get; }
        long asLong { get; }
        sbyte asSbyte { get; }
        short asShort { get; }
        string asString { get; }
        uint asUint { get; }
        ulong asUlong { get; }
        ushort asUshort { get; }
        /// <summary>
        /// True if this is an object (as opposed to a previous datum).
        /// False iff this.A.Count()==0
        /// </summary>
        bool Iskatum { get; }
        /// <summary>
        /// Object for this attribute, or null if this attribute is a datum.
        /// </summary>
        object O { get; }
        /// <summary>
        /// Type code of O, matching the TypeCode values that Koec and Koc rank.
        /// </summary>
        TypeCode OTypeCode { get; }

        /// <summary>
        /// Converts O to the requested type code.
        /// </summary>
        object @as(TypeCode tc);
        /// <summary>
        /// ith position from first.
        /// </summary>
        katum at(int index);
        /// <summary>
        /// Return the value for property (on the next call represents the key).
        /// Returns null if there are no more.
        /// </summary>;
        katum atI(int index);
        /// <summary>
        /// Expected to follow Koc ordering, where -2 marks values that cannot be compared.
        /// </summary>
        int CompareObjectTo(object obj);
        /// <summary>
        /// For each A having cond (null or cond(a) == true) call action(a).
        /// </summary>
        void doA(Action<katum> action, Predicate<katum> cond = null);
        /// <summary>
        /// For each I having cond (null or cond(a) == true) call action(a).
        /// </summary>
        void doI(Action<katum> action, Predicate<katum> cond = null);
        /// <summary>
        /// Implementations overriding Equals must keep GetHashCode consistent, as Koec does by
        /// hashing numbers through double.
        /// </summary>
        bool Equals(object obj);
        bool Equals<T>(T o);
        katum find<T>(T obj);
        datum findDatum(params katum[] attributes);
        katum findI(object obj); 
        /// <summary>
        /// Returns a katum for this datum of a value obj,
        /// asserting obj is also an attribute.
        /// </summary>
        katum get<T>(T obj);
        /// <summary>
        /// Returns a katum for this datum of a value obj,
        /// asserting obj is also an attribute.
        /// </summary>
        katum get<T>(T obj, out bool isnew);
        /// <summary>
        /// The isnew out parameter reports whether the datum was created instead of found.
        /// </summary>
        datum getDatum(katum[] attributes, out bool isnew);
        datum getDatum(params katum[] attributes);
        int GetHashCode();
        /// <summary>
        /// Get supporting datum.
        /// </summary>
        Dictionary<katum, IOrderedEnumerable<KeyValuePair<katum, int>>> InstanceSupport(IEnumerable<katum> items);
        /// <summary>
        /// Supporting datum farthest towards items...
        /// Disambiguate on shortest *this path is via C.
        /// If member of graph (not an object when inheriting externally from graph object classes)
        /// there is a global unfound object.
        /// </summary>
        IOrderedEnumerable<KeyValuePair<katum,int>> InstanceSupport(katum item);
        /// <summary>
        /// The first attribute value.
        /// If check and not found returns <code>this</code>.
        /// </summary>
        /// <param name="attributes">may be <code>this</code></param>
        katum @is(IEnumerable<katum> attributes, bool check = true);
        /// <summary>
        /// The first attribute value.
        /// If check and not found returns <code>this</code>.
        /// </summary>
        /// <param name="attribute">may be <code>this</code></param>
        katum @is(katum attribute, bool check = true);
        /// <summary>
        /// The valid out parameter comes in addition to isnew.
        /// </summary>
        katum @is(katum attribute, out bool isnew);
        katum @is(katum attribute, out bool isnew, out bool valid);
        /// <summary>
        /// The first attribute value, creating one if no attribute value found.
        /// If there are no attribute values, creates one.
        /// If null is an attribute, created one will have empty A.
        /// This method does nothing and returns this while attributes==null (newly created datums satisfy this).
        /// </summary>
        /// <param name="attributes">may be <code>this</code></param>
        katum @is(params katum[] attributes);
        /// <summary>
        /// true if there are values for attribute._notis().
        /// Returns this if attributes==null.
        /// </summary>
        katum isnot(IEnumerable<katum> attributes);
        /// <summary>
        /// true if there are values for attribute._notis().
        /// </summary>
        /// <param name="attribute">may be <code>this</code></param>
        katum isnot(katum attribute);
        /// <summary>
        /// true if there are values for attribute._notis().
        /// </summary>
        /// <param name="attribute">may be <code>this</code></param>
        katum isnot(params katum[] attributes);
        /// <summary>
        /// If attributes[0] has a value, then that is the first
        /// attribute position, so this takes the first not attributes[0].
        /// </summary>
        katum now(IEnumerable<katum> attributes);
        /// <summary>
        /// The first attribute value.
        /// </summary>
        katum now(katum attribute);
        /// <summary>
        /// If attributes[0] has a value, then that is the first
        /// attribute position, so this takes the first not attributes[0].
        /// </summary>
        katum now(params katum[] attributes);
        /// <summary>
        /// Each of this datum's positions (values of attribute asa) which is an item (datum or one of its C's), in order.
        /// asa == null indicates the complete set of current attributes (i == 0 corrsponding to a0, others in time order).
        /// Must return at least this.I once.
        /// </summary>
        katum of(datum item, katum asa = null);
        /// <summary>
        /// With distinct set, repeated results are removed.
        /// </summary>
        IEnumerable<katum> of(IEnumerable<katum> dset, katum asa = null, bool distinct = true);
        /// <summary>
        /// A variant of of with the same parameters.
        /// </summary>
        katum ofx(datum item, katum asa = null);
        /// <summary>
        /// For this attribute, a unique path from root to this, obtained by following first parent each time.
        /// </summary>
        string path_(char delimiter);
        /// <summary>
        /// Explicitly set the first position for this set of attributes.
        /// </summary>
        /// <param name="property">the property for the value being set</param>
        /// <param name="attribute">the attribute, or a datum which is a katum that may be explicitly constructed etc.
        /// This katum will b set as the value for property;
        /// Another option is to make a tiny datum that has only on instance, an object:<code>katum</code></param>
        katum set(katum attribute);
        /// <summary>
        /// Set the attribute value for this datum and the provided property.
        /// -  If this[property] is not null, then the datum property is created if not found
        /// and attribute is added as attribute, and that is all this method does.
        /// -  Otherwise, property is added as attribute.
        /// To set the A0 of the datum based on knowing the graph up to that point it suffices to do 
        /// set(node.datum-->attribute, this).
        /// To set the A0 of the datum based only on knowing the this and attribute it suffices to do
        /// set(new datum() --> this, attribute).
        /// For the latter to be interesting, this would contain data from earlier events such that
        /// the connection with this would make it appropriate (via logic, not prose) to contribute
        /// knowledge about this by attaching to it the graph of new datum()-->attribute.
        ///
        /// Such a convention can "package" events of knowledge in a portable way.
        /// </summary>
        /// <param name="property">the property for the value being set</param>
        /// <param name="attribute">the attribute, or a datum which is a katum that may be explicitly constructed etc.
        /// This katum will b set as the value for property;
        /// Another option is to make a tiny datum that has only on instance, an object:<code>katum</code></param>
        katum set(katum property, katum attribute);
        /// <summary>
        /// If there are no instance changes... when current instances of attributes remain unchanged
        /// (essentially version is incremented and new datum are created with this being their a0) succeeds.
        /// Otherwise fails.
        /// Only if success is new_a0 surely this datum
        /// (upon success in any thread, others may see it soon).
        /// True upon success.
        /// </summary>
        bool seta0(katum new_a0);
        /// <summary>
        /// All the *S attributes of item which have current values for type attribute
        /// (or are *S attributes by substitution)
        /// </summary>
        IEnumerable<katum> sof(datum item, katum asa = null);
        /// <returns>the toString() of the O (if not null), else the attribute id</returns>
        string ToString();
    }
}
