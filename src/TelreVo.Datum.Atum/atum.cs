using System;
using System.Collections;
using System.Collections.Generic;
using TelreVo.Datum.Abstract;
using TelreVo.Datum.Concrete;
namespace TelreVo.Datum.Atum {
    [Serializable]
    public class atum : IAtum {
        public katum<T> newkatum<T>(katum k, T o) {
            // Post-increment gives the first item id 0 and leaves _lastid one ahead; both factory
            // methods share this counter and _all, so ids follow creation order.
            _katum<T> h = new _katum<T>(k, o, _lastid++);
            _all.Add(h);
            return h;
        }

        public datum newdatum(katum k) {
            _datum h = new _datum(k, _lastid++);
            _all.Add(h);
            return h;
        }

        public int countAll => _all.Count;

        public IEnumerable<datum> all
        {
            get
            {
                foreach (datum i in _all) {
                    yield return i;
                }
            }
        }

        public datum at(int id) {
            // Negative ids return null; other ids are used directly as positions in _all.
            if (id >= 0)
                return _all[id];
            return null;
        }

        /// <summary>
        /// Holds the next id to be issued: after two creations it is 2, while the newest item has
        /// id 1.
        /// </summary>
        public int lastid => _lastid;

        private int _lastid;

        LargeArray<datum> _all = new LargeArray<datum>(10240);
    }
}
