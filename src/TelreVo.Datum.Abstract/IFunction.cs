namespace TelreVo.Datum.Abstract
{
    /// <summary>
    /// Attributes that cause function calls onset must implement this interface.
    /// The attribute is positional argument 2 in each of these calls.
    /// </summary>
    public interface IFunction
    {
        ///<summary>
        ///The method assisting in causing function calls onset.
        ///</summary>
        function Function { get; }
    }
}
