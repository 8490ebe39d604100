using System.Collections.Generic;
using System.Linq;

namespace TelreVo.Datum.Abstract
{
    public interface Idatum
    {
        ///<summary>
        ///A0 is this attribute, *always* another datum.
        ///</summary>
        katum a0 { get; }
        ///<summary>
        ///All datum asa attributes that could also be a0,
        ///enabling *unmodified* datum reuse.
        ///</summary>
        IEnumerable<katum> A0 { get; }
        ///<summary>
        ///All *current* datum asa attributes that could also be a0,
        ///enabling *unmodified* datum reuse.
        ///Filters A0 by enumerator type.
        ///</summary>
        IEnumerable<katum> A0x { get; }
        ///<summary>
        ///The datum and all datum that it is a class of
        ///down to and including objects
        ///(i.e. katum have no C's but possess a O not datum of type datum),
        ///which are contained recursively in datum via C.
        ///</summary>
        IEnumerable<datum> C { get; }
        ///<summary>
        ///All current global parent attributes, *always* datum.
        ///There may be attributes that link datum via I
        ///that are current only in a thread different from those that are not.
        ///Since threads are called during C and I while I0 is called only for crud,
        ///future editions may make I of greater use.
        ///</summary>
        IEnumerable<katum> I0 { get; }
        ///<summary>
        ///Current I0 attributes that enumerate datum.
        ///</summary>
        IEnumerable<katum> I0x { get; }
        ///<summary>
        ///All this attribute plus I0.
        ///</summary>
        IEnumerable<katum> I9 { get; }
        ///<summary>
        ///A unique serial number corresponding to creation order.
        ///</summary>
        int id { get; }

        bool Iskatum { get; }
        /// <summary>
        /// All parent attributes, always datum, 
        /// from item for this..C if this is a katum.
        /// </summary>
        IEnumerable<katum> P { get; }
        /// <summary>
        /// A unique path from root to this, obtained by following first parent each time.
        /// </summary>
        string path { get; }
        /// <summary>
        /// Current parent attributes, always datum, from item for this..C if this is a katum.
        /// </summary>
        IEnumerable<katum> Px { get; }
        /// <summary>
        /// Counterpart of C used by Fabric when it walks downward.
        /// </summary>
        IEnumerable<datum> V { get; }
        /// <summary>
        /// Is is overloaded for datum and katum; calls whose argument is typed katum pick the katum
        /// overload.
        /// </summary>
        bool Is(datum d);
        bool Is(katum k);
        bool Isa(katum k);
        bool Isdirect(katum k);
        string path_(char delimiter);
        bool seta0(katum new_a0);
        string ToString();
    }
}
