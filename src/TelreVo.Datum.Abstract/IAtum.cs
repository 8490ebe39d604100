/*
 * Declares a universe that makes datum and katum from a given katum, counts and enumerates its
 * datum, finds one by id and reports the last id.
 */
using System.Collections.Generic;

namespace TelreVo.Datum.Abstract
{
    public delegate object function(katum functionKatum, katum property, datum item);
    ///<summary>
    ///A universe of datum.
    ///</summary>
    public interface IAtum
    {
        katum<T> newkatum<T>(katum k, T o);
        datum newdatum(katum k);
        int countAll { get; }
        IEnumerable<datum> all { get; }
        datum at(int id);
        int lastid { get; }
    }
}
