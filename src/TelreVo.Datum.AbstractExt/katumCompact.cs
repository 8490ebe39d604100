/*
 * A serializable record of one katum's value and the indexes of its A links; FilerCompact writes
 * and reads lists of these, and the root's record has a null Aid.
 */
using System;
using System.Collections.Generic;

namespace TelreVo.Datum.AbstractExt
{
    [Serializable]
    class katumCompact
    {
        readonly List<int> _aid;
        readonly object _o;


   

        public List<int> Aid
        {
            get { return _aid; }
        }

        public object O
        {
            get { return _o; }
        }

        public katumCompact()
        {
              }

        public katumCompact(List<int> aid, object o)
        {
            _aid = aid;
            _o = o;

        }
    }
}
