using System;
using System.Collections.Generic;

namespace TelreVo.Datum.AbstractExt
{
    /// <summary>
    /// Same record shape as katumCompact, except the value is stored as a string and exposed
    /// through an object-typed O, as used by FilerCompactString.
    /// </summary>
    [Serializable]
    class katumCompactString
    {
        readonly List<int> _aid;
        readonly string _o;




        public List<int> Aid
        {
            get { return _aid; }
        }

        public object O
        {
            get { return _o; }
        }

        public katumCompactString()
        {
              }

        public katumCompactString(List<int> aid, string o)
        {
            _aid = aid;
            _o = o;

        }
    }
}
