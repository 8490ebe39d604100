/*
 * Minimal container contract of adding an item, getting one and counting.
 */
namespace TelreVo.Datum.Abstract
{
    internal interface IAccess<T>
    {
        void add(T item);
        T get();
        int count { get; }
    }
}
