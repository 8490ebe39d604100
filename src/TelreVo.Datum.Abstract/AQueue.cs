/*
 * Adapts Queue<T> to IAccess<T>, so @add and @get give first-in-first-out order.
 */
using System;
using System.Collections.Generic;

namespace TelreVo.Datum.Abstract
{
  /// <summary>
  /// Queue for the Access1 wrapper.
  /// </summary>
  [Serializable]
  class AQueue<T> : Queue<T>, IAccess<T>
  {
    public void @add(T item)
    {
      Enqueue(item);
    }

    public T @get()
    {
      // Throws InvalidOperationException when the queue is empty.
      return Dequeue();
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
