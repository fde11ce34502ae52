// Part of the SQL Server stand-in: builds TDS token streams (little-endian numbers, UCS-2 text).
using System;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    public class TdsWriter
    {
        public const ushort DoneMore = 0x0001, DoneError = 0x0002, DoneCount = 0x0010, DoneAttention = 0x0020;
        public const byte TokenDone = 0xFD, TokenDoneProc = 0xFE, TokenDoneInProc = 0xFF;

        readonly MemoryStream buffer = new MemoryStream();

        public byte[] ToArray()
        {
            return buffer.ToArray();
        }

        public TdsWriter Byte(int value)
        {
            buffer.WriteByte((byte)value);
            return this;
        }

        public TdsWriter Bytes(byte[] value)
        {
            buffer.Write(value, 0, value.Length);
            return this;
        }

        public TdsWriter UShort(int value)
        {
            return Bytes(BitConverter.GetBytes((ushort)value));
        }

        public TdsWriter Int(int value)
        {
            return Bytes(BitConverter.GetBytes(value));
        }

        public TdsWriter Long(long value)
        {
            return Bytes(BitConverter.GetBytes(value));
        }

        /// <summary>B_VARCHAR: length in characters (one byte), then UCS-2</summary>
        public TdsWriter BVarChar(string value)
        {
            value = value ?? "";
            return Byte(value.Length).Bytes(Encoding.Unicode.GetBytes(value));
        }

        /// <summary>US_VARCHAR: length in characters (two bytes), then UCS-2</summary>
        public TdsWriter UsVarChar(string value)
        {
            value = value ?? "";
            return UShort(value.Length).Bytes(Encoding.Unicode.GetBytes(value));
        }

        /// <summary>A token with a two-byte length before its body</summary>
        public TdsWriter Token(byte token, Action<TdsWriter> body)
        {
            var inner = new TdsWriter();
            body(inner);
            byte[] data = inner.ToArray();
            return Byte(token).UShort(data.Length).Bytes(data);
        }

        public TdsWriter EnvChange(byte type, string newValue, string oldValue)
        {
            return Token(0xE3, w => w.Byte(type).BVarChar(newValue).BVarChar(oldValue));
        }

        public TdsWriter EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            return Token(0xE3, w => w.Byte(type).Byte(newValue.Length).Bytes(newValue).Byte(oldValue.Length).Bytes(oldValue));
        }

        public TdsWriter Done(byte token, ushort status, ushort command, long rowCount)
        {
            return Byte(token).UShort(status).UShort(command).Long(rowCount);
        }

        public TdsWriter Error(int number, string message)
        {
            return Token(0xAA, w => w.Int(number).Byte(1).Byte(16).UsVarChar(message).BVarChar("SqlServerStandIn").BVarChar("").Int(1));
        }
    }
}
