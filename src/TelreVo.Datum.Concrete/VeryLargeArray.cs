/*
 * Block-chained, append-only array like LargeArray, but Count and indexes are long, so the total
 * count can exceed int.MaxValue while each block number and offset still fits in an int.
 */
using System.Collections;
using System.Collections.Generic;

namespace TelreVo.Datum.Concrete
{
    public class VeryLargeArray<T> : IEnumerable<T>
    {
        private long _index;
        private readonly List<T[]> _list = new List<T[]>();
        /// <summary>
        /// Stored as long so that _list.Count * _max_block in Add is computed in 64 bits.
        /// </summary>
        private readonly long _max_block;
        private T[] _block;

        public VeryLargeArray(int max_block = 10*1024)
        {
            _max_block = max_block;
        }

        public T Add(T e)
        {
            if (_index == (_list.Count*_max_block))
            {
                _block = new T[_max_block];
                _list.Add(_block);
            }
            _block[_index%_max_block] = e;
            _index++;
            return e;
        }

        public long Count
        {
            get { return _index; }
        }

        public IEnumerator<T> GetEnumerator()
        {
            long i = 0;
            foreach (var a in _list)
            {
                foreach (var t in a)
                {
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

        public T this[long index]
        {
            // The block number and offset are computed in long and cast to int for the List and
            // array indexers; with max_block 50,000, index 120,000 is block 2, offset 20,000.
            get { return _list[(int) (index/_max_block)][(int) (index%_max_block)]; }
            set { _list[(int) (index/_max_block)][(int) (index%_max_block)] = value; }
        }
    }
}
