using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace TelreVo.Datum.Abstract
{
    /// <summary>
    /// Koc stands for KompareObjects.
    /// </summary>
    internal class Koc : IComparer<object>
    {
        /// <remarks>
        /// For variables declared as object,
        /// some equalities differ between == and (as IComparable).Compare(other) == 0.
        /// 
        /// See § 7.10.5 Relational operators http://www.ecma-international.org/publications/files/ECMA-ST/ECMA-334.pdf
        /// </remarks>
        public static int CompareStatic(object x, object y)
        {
            // Null sorts before any non-null value.
            if (x == null && y == null) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            if (x == y) return 0;
            // -2 is returned as a marker meaning the values are not comparable, so callers cannot
            // treat every negative result as "less than".
            if (!(x is IComparable) || !(y is IComparable))
                return -2;
            TypeCode xType = Convert.GetTypeCode(x);
            TypeCode yType = Convert.GetTypeCode(y);
            // Same type code uses the type's own CompareTo directly.
            if (xType == yType)
                return ((IComparable)x).CompareTo(y);
            int sortx = Order(xType);
            if (sortx == 0)
                return -2;
            int sorty = Order(yType);
            if (sorty == 0)
                return -2;
            // The lower-ranked side is converted up; for example Int16 3 against Int64 7 converts
            // 3 to Int64 and returns a negative result. A value that does not fit, such as -1
            // against an unsigned type or a Double beyond Decimal's range, is compared as Double.
            try
            {
                if (sortx > sorty)
                    return ((IComparable)x).CompareTo(Convert.ChangeType(y, xType));
                return ((IComparable)Convert.ChangeType(x, yType))?.CompareTo(y) ?? -2;
            }
            catch (OverflowException)
            {
                return Convert.ToDouble(x).CompareTo(Convert.ToDouble(y));
            }
        }

        /// <summary>
        /// Same ranking as Koec.Order; the two must stay in step so that equality and ordering
        /// agree.
        /// </summary>
        private static int Order(TypeCode xType)
        {
            switch (xType)
            {
                case TypeCode.Boolean: return 1;
                case TypeCode.SByte: return 2;
                case TypeCode.Byte: return 3;
                case TypeCode.Int16: return 4;
                case TypeCode.UInt16: return 5;
                case TypeCode.Int32: return 6;
                case TypeCode.UInt32: return 7;
                case TypeCode.Int64: return 8;
                case TypeCode.UInt64: return 9;
                case TypeCode.Single: return 10;
                case TypeCode.Double: return 11;
                case TypeCode.Decimal: return 12;
                default: return 0;
            }
        }
        public int Compare(object x, object y)
        {
            return CompareStatic(x, y);
        }
    }
}
