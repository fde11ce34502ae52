/*
 * Turns loosely typed values into dates and decimals with fixed fallback values, and collects
 * public fields across a type hierarchy by reflection. Both conversions parse the value's ToString
 * text.
 */
namespace PelsaTec.DB.Common
{
    using System;
    using System.Reflection;

    internal static class ConvertHelper
    {
        internal static DateTime GetMaxDate()
        {
            return DateTime.Parse("2051/01/01 00:00:00");
        }

        internal static DateTime ToDateTime(object e)
        {
            DateTime parsed;
            if (e == null)
            {
                return new DateTime(2001, 1, 1);
            }
            if (DateTime.TryParse(e.ToString(), out parsed))
            {
                // Null, unparsable and out-of-range input all give 2001-01-01. The bounds are
                // inclusive, so the maximum date itself is returned as is.
                if ((parsed < new DateTime(2001, 1, 1)) || (parsed > GetMaxDate()))
                {
                    return new DateTime(2001, 1, 1);
                }
                return parsed;
            }
            return new DateTime(2001, 1, 1);
        }

        public static decimal ToDecimal(object e)
        {
            if (e == null)
            {
                return 0M;
            }
            try
            {
                // Any conversion failure yields 0, so a bad value can't be told apart from a real
                // zero.
                return Convert.ToDecimal(e.ToString());
            }
            catch
            {
                return 0M;
            }
        }

        internal static FieldInfo[] GetAllFields(Type e)
        {
            FieldInfo[] fields = e.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly);
            FieldInfo[] array = null;
            if (e.BaseType != null)
            {
                // Recursing to the base first puts ancestor fields ahead of the type's own, e.g.
                // Base's fields before Derived's.
                array = GetAllFields(e.BaseType);
            }
            if ((array == null) || (array.Length == 0))
            {
                return fields;
            }
            int length = array.Length;
            // Grows the inherited array and appends this type's fields after the inherited ones,
            // starting at the old length.
            Array.Resize<FieldInfo>(ref array, array.Length + fields.Length);
            fields.CopyTo(array, length);
            return array;
        }
    }
}
