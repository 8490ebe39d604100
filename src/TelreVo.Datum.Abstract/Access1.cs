/*
 * Pairs a HashSet with an IAccess store so each distinct item enters the store once; @get takes
 * from the store only, so taken items stay in the set and are never re-added.
 */
using System;
using System.Collections.Generic;

namespace TelreVo.Datum.Abstract
{
  /// <summary>
  /// A wrapper around a collection type.
  /// </summary>
  /// <typeparam name="TA"></typeparam>
  /// <typeparam name="T"></typeparam>
  [Serializable]
  class Access1<TA, T> : HashSet<T> where TA : IAccess<T>, new()
  {
    readonly TA _access = new TA();

    public void @add(T item)
    {
      if (Contains(item))
        return;

      Add(item);
      _access.@add(item);
    }

    public void @add(IEnumerable<T> set)
    {
      if (set == null)
        return;

      foreach (var item in set)
        @add(item);
    }

    public T @get()
    {
      return _access.@get();
    }

    /// <summary>
    /// Count.
    /// </summary>
    public int count
    {
      get
      {
        // Store count, not Count: excludes items already taken.
        return _access.count;
      }
    }
  }
}
