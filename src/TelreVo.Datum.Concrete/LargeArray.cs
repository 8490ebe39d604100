/*
 * Append-only list stored as a chain of fixed-size blocks, so growing never copies earlier
 * elements into a larger array. Each element is addressed by an int index that is split into a
 * block number and an offset.
 */
using System.Collections;
using System.Collections.Generic;

namespace TelreVo.Datum.Concrete
{
    public class LargeArray<T> : IEnumerable<T>
    {
        private int _max_block;
        private int _index;
        private List<T[]> _list = new List<T[]>();
        private T[] _block;

        public LargeArray(int max_block = 10*1024)
        {
            _max_block = max_block;
        }

        public T Add(T e)
        {
            // A new block is allocated exactly when every existing slot is used. With max_block 4,
            // the fifth Add sees _index 4 == 1*4, allocates a second block and stores at 4 % 4 =
            // 0.
            if (_index == _list.Count*_max_block)
            {
                _block = new T[_max_block];
                _list.Add(_block);
            }
            _block[_index%_max_block] = e;
            _index++;
            return e;
        }

        public int Count
        {
            get { return _index; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            int i = 0;
            foreach (var a in _list)
            {
                foreach (var t in a)
                {
                    // The last block may be only partly filled, so enumeration stops after Count
                    // elements instead of yielding its unused default slots.
                    if (i++ < Count)
                    {
                        // ReSharper disable once IteratorMethodResultIsIgnored
                        yield return t;
                    }
                    else
                    {
                        yield break;
                    }
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public T this[int index]
        {
            get { return _list[index/_max_block][index%_max_block]; }
            set { _list[index/_max_block][index%_max_block] = value; }
        }
    }
}
