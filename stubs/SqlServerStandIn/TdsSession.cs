// Stand-in for SQL Server: one client connection, speaking TDS 7.4 as System.Data.SqlClient
// does (pre-login without encryption, SQL login, SQL batches, RPC calls), and handing every
// statement on to the T-SQL engine (TSqlEngine) over SQLite.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    class TdsSession
    {
        const int PacketSize = 4096;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        readonly NetworkStream _stream;
        readonly TSqlEngine _engine;
        readonly string _user, _password;
        byte _packetId;

        public TdsSession(NetworkStream stream, TSqlEngine engine, string user, string password)
        {
            _stream = stream;
            _engine = engine;
            _user = user;
            _password = password;
        }

        public void Run()
        {
            byte type;
            for (byte[] message = ReadMessage(out type); message != null; message = ReadMessage(out type))
            {
                switch (type)
                {
                    // The reply always refuses encryption, so a client that insists on it cannot
                    // connect, whereas SQL Server can negotiate TLS.
                    case 0x12: Send(PreLoginResponse()); break;
                    case 0x10: if (!Login(message)) return; break;
                    case 0x01: Send(Batch(message)); break;
                    case 0x03: Send(Rpc(message)); break;
                    case 0x06: Send(Done(0xFD, 0x20, 0)); break;
                    default: Send(Error(0xFD, "request type " + type + " is not supported", 16)); break;
                }
            }
        }

        byte[] ReadMessage(out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadExactly(header))
                    return null;
                type = header[0];
                byte[] payload = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadExactly(payload))
                    return null;
                message.Write(payload, 0, payload.Length);
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        bool ReadExactly(byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
                if ((n = _stream.Read(buffer, read, buffer.Length - read)) == 0)
                    return false;
            return true;
        }

        void Send(byte[] data)
        {
            for (int offset = 0; offset < data.Length || offset == 0;)
            {
                int length = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + length >= data.Length;
                byte[] header = { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, ++_packetId, 0 };
                _stream.Write(header, 0, 8);
                _stream.Write(data, offset, length);
                offset += length;
                if (last)
                    break;
            }
        }

        static byte[] PreLoginResponse()
        {
            // VERSION 15.0, ENCRYPTION not supported (2), INSTOPT 0, MARS off.
            byte[][] options = { new byte[] { 15, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[] { 0 } };
            byte[] ids = { 0, 1, 2, 4 };
            MemoryStream m = new MemoryStream();
            int offset = options.Length * 5 + 1;
            foreach (var (id, data) in ids.Zip(options))
            {
                m.WriteByte(id);
                m.Write(new[] { (byte)(offset >> 8), (byte)offset, (byte)0, (byte)data.Length });
                offset += data.Length;
            }
            m.WriteByte(0xFF);
            foreach (byte[] data in options)
                m.Write(data);
            return m.ToArray();
        }

        bool Login(byte[] login)
        {
            string Field(int at) => Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, at), BitConverter.ToUInt16(login, at + 2) * 2);
            string user = Field(40), database = Field(68);
            byte[] password = Encoding.Unicode.GetBytes(Field(44)).Select(b => { b ^= 0xA5; return (byte)((b << 4) | (b >> 4)); }).ToArray();
            if (user != _user || Encoding.Unicode.GetString(password) != _password)
            {
                Send(Error(0xFD, "Login failed for user '" + user + "'.", 14, 18456));
                return false;
            }
            TokenWriter w = new TokenWriter();
            // Any database name is accepted and reported as current, though all of them share one
            // SQLite file; SQL Server refuses a database that does not exist.
            w.EnvChange(1, w.BVarCharBytes(database), w.BVarCharBytes("master"));
            w.EnvChange(7, new byte[] { 5 }.Concat(Collation).ToArray(), new byte[] { 0 });
            w.EnvChange(4, w.BVarCharBytes(PacketSize.ToString()), w.BVarCharBytes(PacketSize.ToString()));
            byte[] name = w.BVarCharBytes("Microsoft SQL Server");
            w.Byte(0xAD); w.UShort(1 + 4 + name.Length + 4); w.Byte(1);
            w.Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); w.Bytes(name); w.Bytes(new byte[] { 15, 0, 0, 0 });
            w.Done(0xFD, 0, 0);
            Send(w.ToArray());
            return true;
        }

        byte[] Batch(byte[] message)
        {
            int start = BitConverter.ToInt32(message, 0);
            string sql = Encoding.Unicode.GetString(message, start, message.Length - start);
            TokenWriter w = new TokenWriter();
            try
            {
                WriteResults(w, _engine.RunBatch(sql, new Dictionary<string, object>()), 0xFD);
                w.Done(0xFD, 0, 0);
            }
            catch (Exception e)
            {
                // Results of statements that ran before the failure are not sent, and every error
                // is number 50000 at level 16, whereas SQL Server streams the earlier results and
                // gives each error its own number.
                w.Error(e.Message, 16, 50000);
                w.Done(0xFD, 0x02, 0);
            }
            return w.ToArray();
        }

        class RpcParameter
        {
            public string Name;
            public bool Output;
            public byte[] TypeInfo;
            public object Value;
        }

        byte[] Rpc(byte[] message)
        {
            PayloadReader r = new PayloadReader(message);
            r.Position = BitConverter.ToInt32(message, 0);
            ushort nameLength = r.UShort();
            // Of the procedures called by number, only 10, sp_executesql, is known; any other,
            // such as sp_prepare, ends up as '?' and fails, whereas SQL Server runs them.
            string procedure = nameLength == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "?") : r.Ucs2(nameLength);
            r.UShort();
            List<RpcParameter> parameters = new List<RpcParameter>();
            while (r.Position < message.Length && message[r.Position] != 0xFF && message[r.Position] != 0x80)
            {
                string name = r.Ucs2(r.Byte());
                RpcParameter p = new RpcParameter { Name = name == "" || name.StartsWith("@") ? name : "@" + name };
                p.Output = (r.Byte() & 0x01) != 0;
                int typeStart = r.Position;
                TypeInfo type = r.TypeInfo();
                p.TypeInfo = message.Skip(typeStart).Take(r.Position - typeStart).ToArray();
                p.Value = r.Value(type);
                parameters.Add(p);
            }
            TokenWriter w = new TokenWriter();
            try
            {
                Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (RpcParameter p in parameters.Where(p => p.Name != ""))
                    variables[p.Name] = p.Value;
                List<Result> results = procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase)
                    ? _engine.RunBatch((string)parameters[0].Value, variables)
                    : _engine.CallProcedure(procedure, variables);
                WriteResults(w, results, 0xFF);
                // The return status is always 0, whatever value a RETURN in the procedure names.
                w.Byte(0x79); w.Int(0);
                for (int i = 0; i < parameters.Count; i++)
                    if (parameters[i].Output)
                        w.ReturnValue(i, parameters[i].Name, parameters[i].TypeInfo, variables[parameters[i].Name]);
                w.Done(0xFE, 0, 0);
            }
            catch (Exception e)
            {
                w.Error(e.Message, 16, 50000);
                w.Done(0xFE, 0x02, 0);
            }
            return w.ToArray();
        }

        static void WriteResults(TokenWriter w, List<Result> results, byte doneToken)
        {
            foreach (Result result in results)
            {
                if (result.Columns != null)
                    w.ResultSet(result);
                w.Done(doneToken, 0x10 | 0x01, result.Count);
            }
        }

        static byte[] Error(byte doneToken, string text, byte level, int number = 50000)
        {
            TokenWriter w = new TokenWriter();
            w.Error(text, level, number);
            w.Done(doneToken, 0x02, 0);
            return w.ToArray();
        }

        static byte[] Done(byte token, int status, long count)
        {
            TokenWriter w = new TokenWriter();
            w.Done(token, status, count);
            return w.ToArray();
        }

        /// <summary>Writes the server's tokens, little-endian as TDS has them.</summary>
        class TokenWriter
        {
            readonly MemoryStream _m = new MemoryStream();
            public byte[] ToArray() => _m.ToArray();
            public void Byte(int b) => _m.WriteByte((byte)b);
            public void Bytes(byte[] b) => _m.Write(b, 0, b.Length);
            public void UShort(int v) => Bytes(BitConverter.GetBytes((ushort)v));
            public void Int(int v) => Bytes(BitConverter.GetBytes(v));
            public byte[] BVarCharBytes(string s) => new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();

            public void EnvChange(int type, byte[] newValue, byte[] oldValue)
            {
                Byte(0xE3); UShort(1 + newValue.Length + oldValue.Length); Byte(type); Bytes(newValue); Bytes(oldValue);
            }

            public void Done(byte token, int status, long count)
            {
                Byte(token); UShort(status); UShort(0); Bytes(BitConverter.GetBytes(count));
            }

            public void Error(string text, byte level, int number)
            {
                byte[] message = Encoding.Unicode.GetBytes(text), server = BVarCharBytes("standin"), proc = BVarCharBytes("");
                Byte(0xAA); UShort(4 + 1 + 1 + 2 + message.Length + server.Length + proc.Length + 4);
                Int(number); Byte(1); Byte(level); UShort(text.Length); Bytes(message); Bytes(server); Bytes(proc); Int(1);
            }

            public void ResultSet(Result result)
            {
                Byte(0x81); UShort(result.Columns.Count);
                for (int i = 0; i < result.Columns.Count; i++)
                {
                    Int(0); UShort(0x0001);
                    if (result.Kinds[i] == ColumnKind.Text)
                    {
                        Byte(0xE7); UShort(8000); Bytes(Collation);
                    }
                    else
                    {
                        // Integers always go out as 8-byte bigint and other numbers as 8-byte
                        // float, where SQL Server reports each column's declared type, such as int
                        // or decimal.
                        Byte(result.Kinds[i] == ColumnKind.Int ? 0x26 : 0x6D); Byte(8);
                    }
                    Bytes(BVarCharBytes(result.Columns[i]));
                }
                foreach (object[] row in result.Rows)
                {
                    Byte(0xD1);
                    for (int i = 0; i < row.Length; i++)
                        Value(result.Kinds[i] == ColumnKind.Text ? (byte)0xE7 : result.Kinds[i] == ColumnKind.Int ? (byte)0x26 : (byte)0x6D, 8, row[i]);
                }
            }

            /// <summary>A value of type INTN, FLTN or a character type; null for any other.</summary>
            public void Value(byte type, int length, object value)
            {
                bool isNull = value == null || value is DBNull;
                switch (type)
                {
                    case 0x26:
                        if (isNull) { Byte(0); return; }
                        Byte(length); Bytes(BitConverter.GetBytes(Convert.ToInt64(value)).Take(length).ToArray());
                        return;
                    case 0x6D:
                        if (isNull) { Byte(0); return; }
                        Byte(length);
                        Bytes(length == 4 ? BitConverter.GetBytes(Convert.ToSingle(value)) : BitConverter.GetBytes(Convert.ToDouble(value)));
                        return;
                    case 0xE7: case 0xEF: case 0xA7: case 0xAF:
                        if (isNull) { UShort(0xFFFF); return; }
                        string text = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                        byte[] bytes = type >= 0xE7 ? Encoding.Unicode.GetBytes(text) : Encoding.Latin1.GetBytes(text);
                        // Text beyond 8000 bytes, or 4000 UTF-16 characters, is cut off without
                        // notice, where SQL Server returns an nvarchar(max) value whole.
                        bytes = bytes.Take(8000).ToArray();
                        UShort(bytes.Length); Bytes(bytes);
                        return;
                    default:
                        Byte(0);
                        return;
                }
            }

            public void ReturnValue(int ordinal, string name, byte[] typeInfo, object value)
            {
                Byte(0xAC); UShort(ordinal); Bytes(BVarCharBytes(name)); Byte(0x01); Int(0); UShort(0x0001); Bytes(typeInfo);
                Value(typeInfo[0], typeInfo.Length > 1 ? typeInfo[1] : 0, value);
            }
        }
    }
}
