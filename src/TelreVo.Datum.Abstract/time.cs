using System;

namespace TelreVo.Datum.Abstract
{
  /// <summary>
  /// A value type time representation.
  /// </summary>
  [Serializable]
  public struct time : IEquatable<DateTime>
  {
    public DateTime Time { get; }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="dateTime"></param>
    public time(DateTime dateTime)
    {
      Time = dateTime;
    }

    /// <summary>
    /// Compares only the wrapped DateTime, so two time values with equal Time are equal.
    /// </summary>
    public bool Equals(DateTime other)
    {
      return Time.Equals(other);
    }
    public override string ToString()
    {
      return string.Format("T({0})", Time);
    }
  }
}
