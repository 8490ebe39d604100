using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;

namespace TelreVo.Datum.Abstract
{
  /// <summary>
  /// Base class for everything in datum space.
  /// </summary>
  [Serializable]
  public abstract class datum : node<datum, katum>, Idatum
  {
    /// <summary>
    /// algebra of type
    /// </summary>
    protected static IAtum _atum;

    /// <summary>
    /// everything will always be a descendant of thing
    /// unless you remove thing.
    /// </summary>
    public static katum<string> thing;

    public static int datumCount;

    #region Store Functions

    /// <summary>
    /// Get a Datum via id.
    /// </summary>
    public static datum datum_(int id)
    {
      return _atum.at(id);
    }

    /// <summary>
    /// instantiate a new katum.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="a0"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    internal static katum newkatum<T>(katum a0, T obj)
    {
      return _atum.newkatum(a0, obj);
    }

    /// <summary>
    /// instantiate a new datum.
    /// </summary>
    /// <param name="attributes"></param>
    /// <returns></returns>
    internal static datum newdatum(IEnumerable<katum> attributes)
    {
      // The first attribute becomes a0; an empty sequence makes First throw
      // InvalidOperationException.
      var datum = _atum.newdatum(attributes.First());

      foreach (var katum in attributes.Skip(1))
        datum.AADD(katum);

      return datum;
    }

    /// <summary>
    /// All Datums in this space and time.
    /// </summary>
    public static IEnumerable<datum> all
    {
      get
      {
        foreach (var c in _atum.all)
          yield return c;
      }
    }

    /// <summary>
    /// number of datums in the universe at the time of counting.
    /// </summary>
    public static int countAll
    {
      get
      {
        return _atum.countAll;
      }
    }

    /// <summary>
    /// Get a katum by its id, if the datum
    /// does exist and is a kind of katum.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static katum katum(int id)
    {
      var d = datum_(id);
      // A missing id passes whatever the store returns straight to Iskatum.
      return d.Iskatum ? (katum)d : null;
    }

    /// <summary>
    /// Last id handed out by the store.
    /// </summary>
    public static int lastid
    {
      get
      {
        return _atum.lastid;
      }
    }

    #endregion

    #region Abstract

    public abstract katum a0 { get; }

    /// <summary>
    /// Assume that string representation of attributes will uniquely identify the path.
    /// </summary>
    public virtual string path
    {
      get
      {
        return path_('\\');
      }
    }

    public int id { get; protected set; }

    /// <summary>
    /// Returns a string of all attributes seperated by [delimiter],
    /// this function will not append a delimiter after thing.
    /// </summary>
    public virtual string path_(char delimiter)
    {
      // A0 runs from a0 up to the root, and the fold puts each later item in front, so a chain
      // a0=b, b.a0=thing gives "thing\b"; an empty chain makes Aggregate throw.
      return A0
            .Select(a0 => a0.asString)
            .Aggregate((s0, p) => p + delimiter + s0)
            ;
    }

    /// <summary>
    /// Setup a new universe.
    /// </summary>
    /// <param name="atum"></param>
    /// <param name="rootName"></param>
    /// <returns></returns>
    public static katum<string> setup(IAtum atum, string rootName = "thing")
    {
      _atum = atum;
      // The new root has no a0, so every A0 chain ends at it.
      return thing = _atum.newkatum(null, rootName);
    }

    /// <summary>
    /// setup should already make a call to this function, 
    /// </summary>
    internal static IAtum atum
    {
      get
      {
        return _atum;
      }
      set
      {
        _atum = value;
      }
    }

    /// <summary>
    /// Deletes a datum object and sets the reference to null.
    /// </summary>
    public static void remove(ref datum to_delete)
    {
      if (to_delete == null)
        return;

      to_delete.remove();

      // Counts down even though nothing in these files counts up.
      datumCount--;

      to_delete = null;
    }

    public virtual bool seta0(katum new_a0)
    {
      // Only a child of the current a0 (a sibling of this datum) is accepted; anything else
      // returns false and leaves the links unchanged.
      if (new_a0.a0 != a0)
        return false;

      // The old a0 drops this from its values and A0SET overwrites it in slot 0, so no stale
      // visible entry remains.
      a0.VDEL(this);

      A0SET(new_a0);
      new_a0.VADD(this);

      return true;
    }

    #endregion

    #region Relation Calculating

    public virtual bool Iskatum { get { return false; } }

    /// <summary>
    /// Calculate isa(now, k) relation.
    /// </summary>
    /// <param name="k">a katum</param>
    /// <returns></returns>
    public bool Isa(katum k)
    {
      if (k == null)
        return false;

      // True for the item itself, its a0, or any category further up the a0 chain; the other
      // attributes are not checked.
      return this == k || k == a0 || A0.Contains(k);
    }

    /// <summary>
    /// Is k a supertype of this?
    /// </summary>
    public bool Is(katum k)
    {
      if (k == null)
        return false;

      // Also tries each ancestor's direct attributes, but only ancestors with an a0, so the root's
      // attributes are skipped.
      return Isdirect(k) || A0.Any(a0 => a0.a0 != null && a0.Isdirect(k));
    }

    /// <summary>
    /// Is k a direct supertype?
    /// </summary>
    public bool Isdirect(katum k)
    {
      if (k == null)
        return false;

      // A.Skip(1) relies on the first attribute being a0, which Isa has already covered.
      return countA != 0 && (Isa(k) || A.Skip(1).Any(a => a.Isa(k)));
    }

    /// <summary>
    /// Is this a supertype of d?
    /// </summary>
    public bool Is(datum d)
    {
      // A katum is tested by its own supertypes; any other datum must have each of its attributes
      // present here.
      return d != null ? d.Iskatum ? Is((katum)d) : d.A
              .All(hasA)
              : false;
    }

    /// <summary>
    /// Override the string representation.
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
      var sb = new StringBuilder();

      sb.Append(a0);

      foreach (var katum in A.Skip(1))
      {
        sb.Append(", ");
        sb.Append(katum);
      }

      return string.Format("d({0})", sb);
    }

    #endregion

    #region Aggregation Functions
    /// <summary>
    /// Chain of a0 up to the root.
    /// </summary>
    public virtual IEnumerable<katum> A0
    {
      get
      {
        var n_a0 = a0;

        while (n_a0 != null)
        {
          yield return n_a0;
          n_a0 = n_a0.a0;
        }
      }
    }

    /// <summary>
    /// Order is not guarenteed...
    /// </summary>
    public virtual IEnumerable<katum> A0x
    {
      get
      {
        return A
            .Concat(A0.SelectMany(a => a.A ?? Enumerable.Empty<katum>()));
      }
    }

    /// <summary>
    /// order is guarenteed...
    /// </summary>
    public virtual IEnumerable<katum> P
    {
      get
      {
        return A
            .Select(a => a.a0);
      }
    }

    /// <summary>
    /// Order is not guarenteed...
    /// </summary>
    public virtual IEnumerable<katum> Px
    {
      get
      {
        return A0x
          .Select(a => a.a0);
      }
    }

    /// <summary>
    /// children
    /// </summary>
    public virtual IEnumerable<katum> I0
    {
      get
      {
        return I
            .Where(i => ReferenceEquals(i.a0, this));
      }
    }

    /// <summary>
    /// other (children's children)
    /// </summary>
    public virtual IEnumerable<katum> I9
    {
      get
      {
        return I.Where(i => !ReferenceEquals(i.a0, this));
      }
    }

    /// <summary>
    /// cover of I,
    /// everything is connected to everything.
    /// </summary>
    public virtual IEnumerable<katum> I0x
    {
      get
      {
        var sup_katum = Iskatum ? (katum)this : a0;

        return this
          .scan<katum>(new ScanConditions<datum>(BasicSetType.I, false, (i) => ((katum)i).O.GetType() != typeof(time) && i.Isa(sup_katum), true));
      }
    }

    /// <summary>
    /// visible
    /// </summary>
    public virtual IEnumerable<datum> V
    {
      get
      {
        if (Vd == null && I == null)
          return null;
        else
          return Vd?.Concat(I.Where(i => !Vd.Any(i.Is)))
          ?? I;
      }
    }

    /// <summary>
    /// cared about
    /// </summary>
    public virtual IEnumerable<datum> C
    {
      get
      {
        if (Cd == null && A == null)
          return null;
        else
          return Cd?.Concat(A.Where(a => !Cd.Any(c => c.Is(a))))
              ?? A;
      }
    }

    #endregion

    #region helper functions
    /// <summary>
    /// Removes this instance.
    /// </summary>
    void remove()
    {
      // Attributes, cared and visible sets are copied first because the unbind calls below change
      // the live collections.
      var attributes = A.ToArray();

      datum[]
          cared = null,
          visible = null
          ;

      if (Cd != null)
        cared = Cd.ToArray();

      if (Vd != null)
        visible = Vd.ToArray();

      foreach (var A in attributes)
        unbind_kd(A, this);

      if (visible != null)
        if (cared == null)
          foreach (var a in attributes)
            foreach (var d in Vd)
              a.VADD(d);

        else
        {
          // Only attributes not already implied by a cared datum take the visible items, which
          // keeps redundant links out.
          foreach (var a in attributes.Where(a => !Cd.Any(c => c.Is(a))))
            foreach (var d in Vd)
              a.VADD(d);

          // Each cared datum is linked straight to each visible one without R2 cleaning, so
          // removing this item does not break reachability.
          foreach (var d_V in cared)
            foreach (var d in Vd)
              r2bind_dd(d_V, d, false);
        }

      // Links to this item are taken down only after they have been passed on.
      if (visible != null)
        foreach (var d in visible)
          unbind_dd(this, d);

      if (cared != null)
        foreach (var d in cared)
          unbind_dd(d, this);
    }

    /// <summary>
    /// Specific object set cover algorithm to solve CROP of a set.
    /// </summary>
    /// <param name="S"></param>
    /// <param name="lowerBound"></param>
    /// <param name="cond"></param>
    /// <returns></returns>
    protected static IEnumerable<datum> Cover(IEnumerable<datum> S, bool lowerBound, Predicate<datum> cond)
    {
      if (cond != null)
        S = S.Where(d => cond(d));

      var reportedCover = new List<datum>();

      // Lazy filter over reportedCover, which grows during the loop: each item is checked against
      // items yielded earlier. The lower bound puts fewer attributes first and drops anything that
      // is a subtype of a kept item; otherwise more attributes come first and anything a kept item
      // is a kind of is dropped.
      var sorted_set = lowerBound ?
          S.OrderBy(d => d.countA).Where(d => !reportedCover.Any(d.Is)) :
          S.OrderBy(d => -d.countA).Where(d => !reportedCover.Any(l => l.Is(d)));

      foreach (var d in sorted_set)
      {
        reportedCover.Add(d);
        // Deferred: nothing runs until enumerated, and each enumeration starts again from an empty
        // cover.
        yield return d;
      }
    }

    /// <summary>
    /// CROP a kating set.
    /// </summary>
    protected static IEnumerable<datum> Cover(IEnumerable<katum> dA, XSetType xt)
    {
      return Cover(CalcSetFromA(dA, xt), false, null);
    }

    /// <summary>
    /// universal binding logic.
    /// </summary>
    protected static void r2bind_kk(katum u, katum l, bool r2 = false)
    {
      //perform R2 cleaning on irrelevant metadata/relations

      if (r2)
      {
        // R2 cleaning runs before the new link is added, so the new pair itself is never seen as
        // redundant.
        r2I(u, l);
        r2A(u, l);
      }

      // Both sides are always updated together; the unbind methods undo them in the same pairs.
      u.IADD(l);
      l.AADD(u);
    }

    /// <summary>
    /// universal unbinding logic.
    /// </summary>
    protected static void unbind_kk(katum u, katum l)
    {
      u.IDEL(l);
      l.ADEL(u);
    }

    protected static void r2bind_kd(katum u, datum l, bool r2 = false)
    {
      //perform R2 cleaning on irrelevant metadata/relations

      if (r2)
      {
        r2V(u, l);
        r2A(u, l);
      }

      u.VADD(l);
      l.AADD(u);
    }

    protected static void unbind_kd(katum u, datum l)
    {
      u.VDEL(l);
      l.ADEL(u);
    }

    protected static void r2bind_dk(datum u, katum l, bool r2 = false)
    {
      //perform R2 cleaning on irrelevant metadata/relations
      if (r2)
        r2C(u, l);

      u.IADD(l);
      l.CADD(u);
    }

    protected static void unbind_dk(datum u, katum l)
    {
      u.IDEL(l);
      l.CDEL(u);
    }

    protected static void r2bind_dd(datum u, datum l, bool r2 = false)
    {
      //perform R2 cleaning on irrelevant metadata/relations

      if (r2)
      {
        r2V(u, l);
        r2C(u, l);
      }

      u.VADD(l);
      l.CADD(u);
    }

    protected static void unbind_dd(datum u, datum l)
    {
      u.VDEL(l);
      l.CDEL(u);
    }

    static void r2V(katum u, datum l)
    {
      if (u.countVd == 0)
        return;

      // Copied to an array because unbind_kd changes Vd during the loop. Entries below l become
      // redundant once l is visible.
      foreach (var d in u.Vd.ToArray())
        if (d != l && d.Is(l))
          unbind_kd(u, d);
    }

    static void r2V(datum u, datum l)
    {
      if (u.countVd == 0)
        return;

      foreach (var d in u.Vd.ToArray())
        if (d != l && d.Is(l))
          unbind_dd(u, d);
    }

    static void r2C(datum u, datum l)
    {
      if (l.countCd == 0)
        return;

      // Drops cared links to l coming from supertypes of u, since u now covers them.
      foreach (var d in l.Cd.ToArray())
        if (u != d && u.Is(d))
          unbind_dd(d, l);
    }

    static void r2I(katum u, katum l)
    {
      if (u.countI == 0)
        return;

      // Removes direct children of u that are below l, because they stay reachable through l.
      foreach (var d in u.I.ToArray())
        if (d != l && d.Is(l))
          unbind_kk(u, d);
    }

    static void r2A(katum u, katum l)
    {
      if (l.countA == 0)
        return;

      // Leaves l's own a0 chain alone and unbinds only attributes that u already implies.
      foreach (var d in l.A.ToArray())
        if (u != d && !l.Isa(d) && u.Is(d))
          unbind_kk(d, l);
    }
    static void r2A(katum u, datum l)
    {
      if (l.countA == 0)
        return;

      foreach (var d in l.A.ToArray())
        if (u != d && !l.Isa(d) && u.Is(d))
          unbind_kd(d, l);
    }
    #endregion
  }
}
