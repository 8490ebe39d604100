/*
 * Decides equality of boxed values so numbers of different types compare by value. After null and
 * reference checks, equal type codes defer to Equals, two floating types compare within
 * katum.epsilon, and other numeric pairs convert the lower-ranked value to the other's type.
 * GetHashCode hashes numerics through Double to line up with that cross-type equality.
 */
using System;
using System.Collections.Generic;

namespace TelreVo.Datum.Abstract
{
    public class Koec : IEqualityComparer<object> 
    {
        /// <summary>
        /// (Helper method)
        /// </summary>
        /// <remarks>
        /// For variables declared as object,
        /// some equalities differ between == and (as IComparable).Compare(other) == 0.
        /// 
        /// See § 8.3.3 Equality Operators http://www.ecma-international.org/publications/files/ECMA-ST/ECMA-334.pdf
        /// </remarks>
        public static bool EqualsStatic(object x, object y)
        {
            // Null equals only null.
            if (x == null && y == null) return true;
            if (x == null || y == null) return false;
            if (x == y) return true;
            TypeCode xType = Convert.GetTypeCode(x);
            TypeCode yType = Convert.GetTypeCode(y);
            // Same type code lets the boxed type's Equals decide, so two Singles compare exactly,
            // without epsilon.
            if (xType == yType)
                return x.Equals(y);
            // Only Boolean and numeric type codes are ranked; a string, char or DateTime against a
            // different type code is unequal.
            int sortx = Order(xType);
            if (sortx == 0)
                return false;
            int sorty = Order(yType);
            if (sorty == 0)
                return false;
            // Single, Double and Decimal against each other compare as Double within
            // katum.epsilon.
            if (sortx >= 10 && sorty >= 10)
                return Math.Abs(Convert.ToDouble(x) - Convert.ToDouble(y)) < katum.epsilon;
            // A value that does not fit the other type, such as Int16 -1 against UInt16, equals
            // none of its values.
            try
            {
                // The lower-ranked value is converted up: EqualsStatic(true, 1) turns true into
                // Int32 1 and returns true; Int32 5 against Int64 5 turns 5 into Int64.
                if (sortx <= sorty)
                    return y.Equals(Convert.ChangeType(x, yType));
                return x.Equals(Convert.ChangeType(y, xType));
            }
            catch (OverflowException)
            {
                return false;
            }
        }

        public bool Equals(object x, object y)
        {
            return EqualsStatic(x, y);
        }

        /// <summary>
        /// Boolean and numeric values hash through their Double value, so Int32 3 and Int64 3,
        /// equal under EqualsStatic, share a hash.
        /// </summary>
        public int GetHashCode(object obj)
        {
            return IsConvertible(obj)
                ?
                Convert.ToDouble(obj).GetHashCode()
                :
                obj.GetHashCode()
                ;
        }

        /// <summary>
        /// Only Boolean and the numeric type codes are treated as convertible.
        /// </summary>
        public static bool IsConvertible(object o)
        {
            switch (Convert.GetTypeCode(o))
            {
                case TypeCode.Empty: return false;
                case TypeCode.Object: return false;
                case TypeCode.DateTime: return false;
                case TypeCode.String: return false;
                case TypeCode.Char: return false;
                case TypeCode.DBNull: return false;
            }
            return true;
        }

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
    }
}
