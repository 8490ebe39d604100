/*
 * Adds a typed view of a katum's object through Ot, settable only by subclasses.
 */
using System;

namespace TelreVo.Datum.Abstract
{
[Serializable]
abstract public class katum<T> : katum, IHasObject<T>
    {
        public abstract T Ot 
        { 
            get; 
            protected set; 
        }
    }
}
