/*
 * Builds objects of type T from a DbDataReader's current row or from a DataRow. Each column is
 * matched to a public instance property of the same name, ignoring case. Columns with no matching
 * property are skipped, and properties with no column keep T's defaults. Both overloads apply the
 * same conversion rules.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using System.Reflection;

namespace PelsaTec.DB
{
    public static class DbTools
    {
        public static T Convert2Object<T>(DbDataReader row) where T : new()
        {
            T obj = Activator.CreateInstance<T>();
            Type objType = typeof(T);
            Int32 index = 0;
            while (index < row.FieldCount)
            {
                String fieldName = row.GetName(index);
                Object value = row.GetValue(index);
                Type fieldType = row.GetFieldType(index);
                // Matching ignores case, so a column named "user_id" fills a property named
                // User_Id.
                PropertyInfo property = objType.GetProperty(fieldName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
                if (property != null)
                {
                    Object converted;
                    // A binary column holding a DateTime has its first 8 bytes read as an Int64 in
                    // machine byte order. The absolute value is passed to DateTime.FromBinary.
                    // Fewer than 8 bytes makes BitConverter throw, and Int64.MinValue makes
                    // Math.Abs throw OverflowException.
                    if ((property.PropertyType == typeof(DateTime)) && (fieldType == typeof(Byte[])) && (value != DBNull.Value))
                    {
                        Int64 binary = Math.Abs(BitConverter.ToInt64((Byte[]) value, 0));
                        DateTime date = DateTime.FromBinary(binary);
                        property.SetValue(obj, date, null);
                    }
                    else if (property.PropertyType.IsArray)
                    {
                        // Array properties, such as byte[] blobs, take the value as is, with
                        // DBNull becoming null.
                        if (value == DBNull.Value)
                        {
                            property.SetValue(obj, null, null);
                        }
                        else
                        {
                            property.SetValue(obj, value, null);
                        }
                    }
                    else
                    {
                        // DBNull.ToString() is empty, so NULL columns land here, as do empty or
                        // whitespace strings. Value types get their default, for example 0 for
                        // int. Nullable types and reference types get null, so a string column
                        // holding " " becomes null.
                        if ((value == null) || String.IsNullOrWhiteSpace(value.ToString()))
                        {
                            converted = property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null;
                        }
                        else
                        {
                            // Values already of the property's type are assigned directly. Others
                            // go through a string round trip, for example a long 42 into an int
                            // property becomes "42" and then 42. A string that the converter
                            // cannot parse throws.
                            converted = property.PropertyType.IsInstanceOfType(value) ? value : TypeDescriptor.GetConverter(property.PropertyType).ConvertFromString(value.ToString());
                        }
                        property.SetValue(obj, converted, null);
                    }
                }
                index += 1;
            }
            return obj;
        }
        /// <summary>
        /// Same mapping as the reader overload, with values read from the row by column name and
        /// the column type taken from the table schema.
        /// </summary>
        public static T Convert2Object<T>(DataRow row) where T : new()
        {
            T obj = Activator.CreateInstance<T>();
            Type objType = typeof(T);
            Int32 index = 0;
            while (index < row.Table.Columns.Count)
            {
                String fieldName = row.Table.Columns[index].ColumnName;
                Object value = row[fieldName];
                Type fieldType = row.Table.Columns[index].DataType;
                PropertyInfo property = objType.GetProperty(fieldName, BindingFlags.IgnoreCase | BindingFlags.Instance | BindingFlags.Public);
                if (property != null)
                {
                    Object converted;
                    if ((property.PropertyType == typeof(DateTime)) && (fieldType == typeof(Byte[])) && (value != DBNull.Value))
                    {
                        Int64 binary = Math.Abs(BitConverter.ToInt64((Byte[]) value, 0));
                        DateTime date = DateTime.FromBinary(binary);
                        property.SetValue(obj, date, null);
                    }
                    else if (property.PropertyType.IsArray)
                    {
                        if (value == DBNull.Value)
                        {
                            property.SetValue(obj, null, null);
                        }
                        else
                        {
                            property.SetValue(obj, value, null);
                        }
                    }
                    else
                    {
                        if ((value == null) || String.IsNullOrWhiteSpace(value.ToString()))
                        {
                            converted = property.PropertyType.IsValueType ? Activator.CreateInstance(property.PropertyType) : null;
                        }
                        else
                        {
                            converted = property.PropertyType.IsInstanceOfType(value) ? value : TypeDescriptor.GetConverter(property.PropertyType).ConvertFromString(value.ToString());
                        }
                        property.SetValue(obj, converted, null);
                    }
                }
                index += 1;
            }
            return obj;
        }
    }
}
