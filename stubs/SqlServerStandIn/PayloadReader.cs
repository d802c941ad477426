// Stand-in for SQL Server: reads the TYPE_INFO and values of the parameters that an RPC
// request carries (int, tinyint, bigint, bit, float, datetime, char, varchar, nchar, nvarchar).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    struct TypeInfo
    {
        public byte Type;
        public int MaxLength;
    }

    class PayloadReader
    {
        readonly byte[] _data;
        public int Position;

        public PayloadReader(byte[] data) { _data = data; }

        public byte Byte() => _data[Position++];
        public ushort UShort() { Position += 2; return BitConverter.ToUInt16(_data, Position - 2); }
        public byte[] Bytes(int n) { byte[] b = new byte[n]; Array.Copy(_data, Position, b, 0, n); Position += n; return b; }
        public string Ucs2(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));

        public TypeInfo TypeInfo()
        {
            TypeInfo info = new TypeInfo { Type = Byte() };
            switch (info.Type)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6F:
                    info.MaxLength = Byte();
                    break;
                case 0xE7: case 0xEF: case 0xA7: case 0xAF:
                    info.MaxLength = UShort();
                    Position += 5;
                    break;
                default:
                    // Any other parameter type, such as decimal, money or varbinary, is refused
                    // here, whereas SQL Server accepts them.
                    throw new NotSupportedException("parameter type 0x" + info.Type.ToString("X2") + " is not supported");
            }
            return info;
        }

        public object Value(TypeInfo info)
        {
            if (info.Type >= 0xA7)
            {
                byte[] bytes;
                if (info.MaxLength == 0xFFFF)
                {
                    if (BitConverter.ToUInt64(_data, Position) == ulong.MaxValue) { Position += 8; return null; }
                    Position += 8;
                    MemoryStream chunks = new MemoryStream();
                    for (int n = BitConverter.ToInt32(Bytes(4), 0); n > 0; n = BitConverter.ToInt32(Bytes(4), 0))
                        chunks.Write(Bytes(n));
                    bytes = chunks.ToArray();
                }
                else
                {
                    ushort length = UShort();
                    if (length == 0xFFFF)
                        return null;
                    bytes = Bytes(length);
                }
                // varchar and char bytes are read as Latin-1 whatever collation was sent, where
                // SQL Server uses the code page of that collation.
                return info.Type >= 0xE7 ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
            }
            int size = Byte();
            if (size == 0)
                return null;
            byte[] v = Bytes(size);
            switch (info.Type)
            {
                case 0x26:
                    return size == 1 ? v[0] : size == 2 ? BitConverter.ToInt16(v, 0) : size == 4 ? BitConverter.ToInt32(v, 0) : BitConverter.ToInt64(v, 0);
                case 0x68:
                    return v[0] != 0;
                case 0x6D:
                    return size == 4 ? BitConverter.ToSingle(v, 0) : BitConverter.ToDouble(v, 0);
                default:
                    // DATETIMN: days since 1900-01-01, then three-hundredths of a second.
                    DateTime day = new DateTime(1900, 1, 1);
                    return size == 4
                        ? day.AddDays(BitConverter.ToUInt16(v, 0)).AddMinutes(BitConverter.ToUInt16(v, 2))
                        : day.AddDays(BitConverter.ToInt32(v, 0)).AddMilliseconds(BitConverter.ToUInt32(v, 4) * 10 / 3.0);
            }
        }
    }
}
