namespace TelreVo.Datum.Abstract
{
    /// <summary>
    /// These instances have an O value. This allows truly generic code to check t is O nut null.
    /// </summary>
    public interface IHasObject
    {
        /// <summary>
        /// Non-generic accessor, so code can check O without knowing the element type.
        /// </summary>
        object O { get; }
    }
    /// <summary>
    /// Covariant, so an IHasObject&lt;string&gt; can be used as an IHasObject&lt;object&gt;.
    /// </summary>
    public interface IHasObject<out TO> : IHasObject
    {
        TO Ot {get;}
    }
}
