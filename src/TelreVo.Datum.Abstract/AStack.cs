/*
 * Adapts Stack<T> to IAccess<T>, so @add and @get give last-in-first-out order.
 */
using System;
using System.Collections.Generic;

namespace TelreVo.Datum.Abstract
{
  /// <summary>
  /// Stack for the Access1 wrapper.
  /// </summary>
  [Serializable]
  class AStack<T> : Stack<T>, IAccess<T>
  {
    public void @add(T item)
    {
      Push(item);
    }

    public T @get()
    {
      // Throws InvalidOperationException when the stack is empty.
      return Pop();
    }

    public int count
    {
      get
      {
        return Count;
      }
    }
  }
}
