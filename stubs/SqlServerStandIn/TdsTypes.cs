// Part of the SQL Server stand-in: TDS types. Result columns go out as INTN, BITN, FLTN, DECIMALN, DATETIMN,
// NVARCHAR (long ones as nvarchar(max)) and VARBINARY (over 8000 bytes as varbinary(max)); RPC parameters are read
// back into MySql.Data parameters.
using System;
using System.Data;
using System.Globalization;
using System.Numerics;
using System.Text;
using MySql.Data.MySqlClient;

namespace SqlServerStandIn
{
    public class TdsColumn
    {
        const byte IntN = 0x26, BitN = 0x68, FloatN = 0x6D, DecimalN = 0x6A, DateTimeN = 0x6F, NVarChar = 0xE7, VarBinary = 0xA5;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly DateTime Epoch = new DateTime(1900, 1, 1);

        string name;
        byte type;
        int length;
        byte precision, scale;
        bool plp;

        public static TdsColumn[] Describe(MySqlDataReader reader)
        {
            DataTable schema = reader.GetSchemaTable();
            var columns = new TdsColumn[reader.FieldCount];
            for (int i = 0; i < columns.Length; i++)
            {
                DataRow info = schema.Rows[i];
                int size = info["ColumnSize"] == DBNull.Value ? 0 : Convert.ToInt32(info["ColumnSize"]);
                var c = columns[i] = new TdsColumn { name = reader.GetName(i) };
                Type t = reader.GetFieldType(i);
                // Any field type not matched below, TimeSpan from a TIME column included, goes out
                // as nvarchar text from Convert.ToString rather than as its own SQL Server type.
                if (t == typeof(bool)) { c.type = BitN; c.length = 1; }
                else if (t == typeof(byte)) { c.type = IntN; c.length = 1; }
                else if (t == typeof(short) || t == typeof(sbyte)) { c.type = IntN; c.length = 2; }
                else if (t == typeof(int) || t == typeof(ushort)) { c.type = IntN; c.length = 4; }
                else if (t == typeof(long) || t == typeof(uint)) { c.type = IntN; c.length = 8; }
                else if (t == typeof(float)) { c.type = FloatN; c.length = 4; }
                else if (t == typeof(double)) { c.type = FloatN; c.length = 8; }
                else if (t == typeof(DateTime)) { c.type = DateTimeN; c.length = 8; }
                else if (t == typeof(decimal) || t == typeof(ulong))
                {
                    c.type = DecimalN;
                    c.length = 17;
                    c.scale = (byte)Math.Min(38, info["NumericScale"] == DBNull.Value ? 0 : Convert.ToInt32(info["NumericScale"]));
                    // Decimal columns always report precision 38 and 17-byte values; SQL Server
                    // reports the column's declared precision.
                    c.precision = 38;
                }
                else if (t == typeof(byte[])) { c.type = VarBinary; c.plp = size <= 0 || size > 8000; c.length = c.plp ? 0xFFFF : 8000; }
                else { c.type = NVarChar; c.plp = size <= 0 || size > 4000; c.length = c.plp ? 0xFFFF : 8000; }
            }
            return columns;
        }

        public void WriteMetadata(TdsWriter w)
        {
            // Flags 0x0009 mark every column nullable with updatability unknown, whatever the
            // MariaDB column allows; the user type is always 0.
            w.Int(0).UShort(0x0009).Byte(type);
            if (type == NVarChar) w.UShort(length).Bytes(Collation);
            else if (type == VarBinary) w.UShort(length);
            else w.Byte(length);
            if (type == DecimalN) w.Byte(precision).Byte(scale);
            w.BVarChar(name);
        }

        public void WriteValue(TdsWriter w, object value)
        {
            bool isNull = value == null || value == DBNull.Value;
            if (type == NVarChar || type == VarBinary)
            {
                byte[] data = isNull ? null : value is byte[] ? (byte[])value : Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                if (!plp)
                {
                    if (isNull) w.UShort(0xFFFF);
                    else w.UShort(data.Length).Bytes(data);
                }
                else if (isNull) w.Long(-1);
                else
                {
                    w.Long(data.Length);
                    if (data.Length > 0) w.Int(data.Length).Bytes(data);
                    w.Int(0);
                }
                return;
            }
            if (isNull) { w.Byte(0); return; }
            switch (type)
            {
                case BitN: w.Byte(1).Byte(Convert.ToBoolean(value) ? 1 : 0); break;
                case IntN:
                    long n = Convert.ToInt64(value);
                    w.Byte(length);
                    if (length == 1) w.Byte((byte)n);
                    else if (length == 2) w.UShort((short)n);
                    else if (length == 4) w.Int((int)n);
                    else w.Long(n);
                    break;
                case FloatN:
                    if (length == 4) w.Byte(4).Bytes(BitConverter.GetBytes(Convert.ToSingle(value)));
                    else w.Byte(8).Bytes(BitConverter.GetBytes(Convert.ToDouble(value)));
                    break;
                case DateTimeN:
                    DateTime d = Convert.ToDateTime(value);
                    // Time is rounded to 1/300-second ticks and capped at 25919999, the last tick
                    // of the day (86,400,000 ms × 0.3 = 25,920,000), where SQL Server rounds
                    // 23:59:59.999 up to the next day.
                    w.Byte(8).Int((d.Date - Epoch).Days).Int((int)Math.Min(25919999, Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3)));
                    break;
                case DecimalN:
                    decimal v = Math.Round(Convert.ToDecimal(value), scale);
                    BigInteger scaled = BigInteger.Parse(Math.Abs(v).ToString("F" + scale, CultureInfo.InvariantCulture).Replace(".", ""));
                    byte[] magnitude = new byte[16];
                    byte[] bytes = scaled.ToByteArray();
                    Array.Copy(bytes, magnitude, Math.Min(16, bytes.Length));
                    w.Byte(17).Byte(v < 0 ? 0 : 1).Bytes(magnitude);
                    break;
            }
        }
    }

    /// <summary>
    /// Reads an RPC request: the procedure's name or id, then each parameter's name, type and value.
    /// </summary>
    public class TdsParamReader
    {
        readonly byte[] m;
        int at;

        public TdsParamReader(byte[] message, int offset)
        {
            m = message;
            at = offset;
        }

        public bool End
        {
            get { return at >= m.Length || m[at] == 0xFF || m[at] == 0x80; }
        }

        byte Byte()
        {
            return m[at++];
        }

        public int UShort()
        {
            at += 2;
            return BitConverter.ToUInt16(m, at - 2);
        }

        byte[] Bytes(int count)
        {
            var data = new byte[count];
            Array.Copy(m, at, data, 0, count);
            at += count;
            return data;
        }

        string Unicode(int chars)
        {
            return Encoding.Unicode.GetString(Bytes(chars * 2));
        }

        public string ProcName()
        {
            int length = UShort();
            if (length != 0xFFFF) return Unicode(length);
            int id = UShort();
            return id == 10 ? "sp_executesql" : "sp_id" + id;
        }

        public MySqlParameter Parameter()
        {
            string name = Unicode(Byte());
            // The status byte is skipped, so output parameters come back as plain input
            // MySqlParameters.
            Byte();
            byte type = Byte();
            object value;
            // Types not listed, such as money, time, datetimeoffset and the legacy text types,
            // throw NotSupportedException, though SQL Server accepts them.
            switch (type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24:
                    Byte();
                    value = Fixed(type, Bytes(Byte()));
                    break;
                case 0x6A: case 0x6C:
                    Byte();
                    Byte();
                    int scale = Byte();
                    byte[] d = Bytes(Byte());
                    if (d.Length == 0) { value = DBNull.Value; break; }
                    byte[] magnitude = new byte[d.Length];
                    Array.Copy(d, 1, magnitude, 0, d.Length - 1);
                    string digits = new BigInteger(magnitude).ToString().PadLeft(scale + 1, '0');
                    value = decimal.Parse((d[0] == 0 ? "-" : "") + digits.Insert(digits.Length - scale, "."), CultureInfo.InvariantCulture);
                    break;
                case 0x2A:
                    int timeScale = Byte();
                    byte[] dt2 = Bytes(Byte());
                    value = dt2.Length == 0 ? (object)DBNull.Value : Date(dt2, dt2.Length - 3).AddTicks(Little(dt2, 0, dt2.Length - 3) * (long)Math.Pow(10, 7 - timeScale));
                    break;
                case 0x28:
                    byte[] date = Bytes(Byte());
                    value = date.Length == 0 ? (object)DBNull.Value : Date(date, 0);
                    break;
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                    int max = UShort();
                    bool text = type != 0xA5 && type != 0xAD;
                    // varchar values are decoded as code page 1252 whatever the five skipped
                    // collation bytes say, where SQL Server uses the collation's code page.
                    if (text) Bytes(5);
                    byte[] data = max == 0xFFFF ? Plp() : Sized();
                    if (data == null) value = DBNull.Value;
                    else if (!text) value = data;
                    else value = (type == 0xE7 || type == 0xEF ? Encoding.Unicode : Encoding.GetEncoding(1252)).GetString(data);
                    break;
                default:
                    throw new NotSupportedException("TDS parameter type 0x" + type.ToString("X2") + " (" + name + ")");
            }
            return new MySqlParameter(name, value);
        }

        byte[] Sized()
        {
            int length = UShort();
            return length == 0xFFFF ? null : Bytes(length);
        }

        byte[] Plp()
        {
            ulong total = BitConverter.ToUInt64(m, at);
            at += 8;
            if (total == ulong.MaxValue) return null;
            var data = new System.IO.MemoryStream();
            for (int chunk = BitConverter.ToInt32(m, at); ; chunk = BitConverter.ToInt32(m, at))
            {
                at += 4;
                if (chunk == 0) break;
                data.Write(m, at, chunk);
                at += chunk;
            }
            return data.ToArray();
        }

        static object Fixed(byte type, byte[] d)
        {
            if (d.Length == 0) return DBNull.Value;
            switch (type)
            {
                case 0x68: return d[0] != 0;
                case 0x6D: return d.Length == 4 ? (object)BitConverter.ToSingle(d, 0) : BitConverter.ToDouble(d, 0);
                // uniqueidentifier parameters become strings, not Guid values.
                case 0x24: return new Guid(d).ToString();
                case 0x6F:
                    if (d.Length == 4) return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(d, 0)).AddMinutes(BitConverter.ToUInt16(d, 2));
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(d, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(d, 4) / 0.3));
                default:
                    if (d.Length == 1) return d[0];
                    if (d.Length == 2) return BitConverter.ToInt16(d, 0);
                    if (d.Length == 4) return BitConverter.ToInt32(d, 0);
                    return BitConverter.ToInt64(d, 0);
            }
        }

        static DateTime Date(byte[] d, int offset)
        {
            return new DateTime(1, 1, 1).AddDays(Little(d, offset, 3));
        }

        static long Little(byte[] d, int offset, int count)
        {
            long value = 0;
            for (int i = count - 1; i >= 0; i--) value = (value << 8) | d[offset + i];
            return value;
        }
    }
}
