// Stand-in for the EMR's SQL Server (see Program.cs): one client connection spoken in TDS 7.2+,
// as System.Data.SqlClient speaks it. Pre-login (no encryption), login (any user is let in),
// SQL batches, RPC calls (sp_executesql with its parameters, or a named procedure whose SQL is the
// BODY of its row in the table PROCEDURES(NAME, BODY)) and attention. Results go back as
// COLMETADATA/ROW/DONE tokens, typed from the values (int/bigint, float, varbinary(max),
// nvarchar(max)); SQLite errors go back as ERROR tokens, so the client throws SqlException.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    /// <summary>
    /// Serves one client connection: Run reads each TDS message, Handle dispatches it by type and
    /// fills a TokenWriter, and Send cuts the reply into packets of the size agreed at login.
    /// Batches and RPCs run their SQL on the shared SQLite connection under a lock on it. Results
    /// go back with column types chosen from the returned values, not from the declared column
    /// types that SQL Server reports.
    /// </summary>
    sealed class TdsSession
    {
        const byte Batch = 0x01, Rpc = 0x03, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12, Reply = 0x04;
        const byte DoneToken = 0xFD, DoneProcToken = 0xFE, DoneInProcToken = 0xFF;
        const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;
        // Korean_Wansung_CI_AS: LCID 0x0412, case-insensitive, kana- and width-insensitive.
        static readonly byte[] Collation = { 0x12, 0x04, 0xD0, 0x00, 0x00 };

        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly SqliteConnection db;
        int packetSize = 4096;
        byte packetId;

        public TdsSession(TcpClient client, SqliteConnection db)
        {
            this.client = client;
            this.stream = client.GetStream();
            this.db = db;
        }

        public void Run()
        {
            using (client)
            {
                try
                {
                    byte type;
                    byte[] message;
                    while ((message = ReadMessage(out type)) != null)
                        Send(Handle(type, message));
                }
                catch (Exception ex)
                {
                    // A dropped client ends its session quietly; anything else is told, and only
                    // this connection ends.
                    if (!(ex is IOException)) Console.Error.WriteLine("SqlServer: " + ex);
                }
            }
        }

        TokenWriter Handle(byte type, byte[] message)
        {
            var w = new TokenWriter();
            switch (type)
            {
                // Encryption is answered as not supported, so the whole session goes unencrypted,
                // login included; SQL Server supports encrypting at least the login.
                case PreLogin:
                    // Options VERSION, ENCRYPTION, INSTOPT, MARS, then their data.
                    byte[] data = { 11, 0, 0x08, 0x34, 0, 0, /* ENCRYPT_NOT_SUP */ 2, 0, 0 };
                    int offset = 4 * 5 + 1, at = 0;
                    foreach (var option in new[] { new[] { 0, 6 }, new[] { 1, 1 }, new[] { 2, 1 }, new[] { 4, 1 } })
                    {
                        w.Byte((byte)option[0]);
                        w.UShortBE((ushort)(offset + at));
                        w.UShortBE((ushort)option[1]);
                        at += option[1];
                    }
                    w.Byte(0xFF);
                    w.Bytes(data);
                    break;
                case Login7:
                    Login(w, message);
                    break;
                case Batch:
                    Execute(w, Encoding.Unicode.GetString(message, HeadersLength(message), message.Length - HeadersLength(message)), new List<SqliteParameter>(), false);
                    break;
                case Rpc:
                    try
                    {
                        Call(w, message);
                    }
                    catch (NotSupportedException ex)
                    {
                        w.Error(ex.Message);
                        w.Done(DoneProcToken, DoneError, 0, 0);
                    }
                    break;
                case Attention:
                    // Nothing is cancelled: each request has finished before the next message is
                    // read, so an attention only gets its acknowledgement.
                    w.Done(DoneToken, DoneAttn, 0, 0);
                    break;
                default:
                    w.Error("TDS message type " + type + " is not supported");
                    w.Done(DoneToken, DoneError, 0, 0);
                    break;
            }
            return w;
        }

        /// <summary>
        /// User name and password are never read, so every login succeeds, and the database named
        /// is reported without checking that it exists; SQL Server checks both and refuses the
        /// login otherwise.
        /// </summary>
        void Login(TokenWriter w, byte[] m)
        {
            int requestedSize = BitConverter.ToInt32(m, 8);
            string database = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 68), 2 * BitConverter.ToUInt16(m, 70));
            if (database == "") database = "master";

            w.EnvChange(1, w.BVarChar(database), w.BVarChar("master"));
            w.EnvChange(7, w.BVarByte(Collation), w.BVarByte(new byte[0]));
            w.EnvChange(4, w.BVarChar(requestedSize.ToString()), w.BVarChar(packetSize.ToString()));

            var ack = new TokenWriter();
            ack.Byte(1);                                         // SQL_TSQL
            ack.Bytes(new[] { m[7], m[6], m[5], m[4] });         // the client's TDS version, high byte first
            ack.Bytes(ack.BVarChar("Microsoft SQL Server"));
            ack.Bytes(new byte[] { 11, 0, 0x08, 0x34 });         // 11.0.2100
            w.Byte(0xAD);
            w.UShort((ushort)ack.Length);
            w.Bytes(ack.ToArray());
            w.Done(DoneToken, 0, 0, 0);

            Send(w);
            w.Clear();
            // The requested packet size is taken as it is, with no bounds; SQL Server keeps it
            // within its own limits.
            packetSize = requestedSize;
        }

        // An RPC request: sp_executesql (by ProcID 10 or by name) or a procedure from PROCEDURES.
        void Call(TokenWriter w, byte[] m)
        {
            var r = new BinaryReader(new MemoryStream(m, HeadersLength(m), m.Length - HeadersLength(m)), Encoding.Unicode);
            ushort nameLength = r.ReadUInt16();
            string procedure = nameLength == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "") : new string(r.ReadChars(nameLength));
            r.ReadUInt16();                                      // option flags

            var names = new List<string>();
            var values = new List<object>();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                names.Add(new string(r.ReadChars(r.ReadByte())));
                r.ReadByte();                                    // status flags
                values.Add(ReadValue(r));
            }

            string sql;
            int first = 0;
            if (procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                sql = (string)values[0];                         // then the parameter declarations
                first = 2;
            }
            else
            {
                // A named procedure runs the SQL stored in PROCEDURES instead of a compiled stored
                // procedure, and output parameters are never sent back.
                sql = ProcedureBody(procedure);
                if (sql == null)
                {
                    w.Error("Could not find stored procedure '" + procedure + "'.", 2812);
                    w.Done(DoneProcToken, DoneError, 0, 0);
                    return;
                }
            }

            var parameters = new List<SqliteParameter>();
            for (int i = first; i < values.Count; i++)
                parameters.Add(new SqliteParameter(names[i], values[i] ?? DBNull.Value));
            Execute(w, sql, parameters, true);
        }

        string ProcedureBody(string procedure)
        {
            lock (db)
            {
                try
                {
                    using (var cmd = db.CreateCommand())
                    {
                        cmd.CommandText = "SELECT BODY FROM PROCEDURES WHERE NAME = @name";
                        cmd.Parameters.AddWithValue("@name", procedure.Trim('[', ']'));
                        return cmd.ExecuteScalar() as string;
                    }
                }
                catch (SqliteException)
                {
                    return null;
                }
            }
        }

        void Execute(TokenWriter w, string sql, List<SqliteParameter> parameters, bool rpc)
        {
            byte done = rpc ? DoneInProcToken : DoneToken;
            ushort status = 0;
            long affected = -1;
            lock (db)
            {
                try
                {
                    using (var cmd = db.CreateCommand())
                    {
                        // The SQL is run by SQLite after two rewrites, not as T-SQL, so T-SQL that
                        // SQLite lacks fails with an error token.
                        cmd.CommandText = Program.PackageFunctions(Program.DatabaseNames(sql));
                        cmd.Parameters.AddRange(parameters);
                        using (var reader = cmd.ExecuteReader())
                        {
                            do
                            {
                                if (reader.FieldCount > 0)
                                    WriteResult(w, reader, done);
                            }
                            while (reader.NextResult());
                            affected = reader.RecordsAffected;
                        }
                    }
                }
                catch (Exception ex) when (ex is SqliteException || ex is InvalidOperationException || ex is FormatException)
                {
                    Console.Error.WriteLine("SqlServer: " + ex.Message + " in: " + sql);
                    w.Error(ex.Message);
                    status = DoneError;
                }
            }
            if (status == 0 && affected >= 0) status = DoneCount;
            if (rpc)
            {
                // The return status is always 0, whatever the SQL did; SQL Server returns the
                // procedure's RETURN value.
                w.Byte(0x79);                                    // RETURNSTATUS
                w.Int(0);
            }
            w.Done(rpc ? DoneProcToken : DoneToken, status, 0, affected < 0 ? 0 : affected);
        }

        enum Kind { Int, BigInt, Float, Binary, Text }

        static void WriteResult(TokenWriter w, SqliteDataReader reader, byte done)
        {
            int n = reader.FieldCount;
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[n];
                reader.GetValues(row);
                rows.Add(row);
            }

            var kinds = new Kind[n];
            for (int c = 0; c < n; c++)
            {
                var present = rows.Select(x => x[c]).Where(v => !(v is DBNull)).ToList();
                // All rows are read before any is sent, because each column's type is chosen from
                // its values; an empty or all-null column becomes nvarchar(max).
                kinds[c] = present.Count == 0 ? Kind.Text
                    : present.All(v => v is long) ? (present.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? Kind.Int : Kind.BigInt)
                    : present.All(v => v is long || v is double) ? Kind.Float
                    : present.All(v => v is byte[]) ? Kind.Binary
                    : Kind.Text;
            }

            w.Byte(0x81);                                        // COLMETADATA
            w.UShort((ushort)n);
            for (int c = 0; c < n; c++)
            {
                w.Int(0);                                        // user type
                w.UShort(0x0001);                                // nullable
                switch (kinds[c])
                {
                    case Kind.Int: w.Byte(0x26); w.Byte(4); break;
                    case Kind.BigInt: w.Byte(0x26); w.Byte(8); break;
                    case Kind.Float: w.Byte(0x6D); w.Byte(8); break;
                    case Kind.Binary: w.Byte(0xA5); w.UShort(0xFFFF); break;
                    default: w.Byte(0xE7); w.UShort(0xFFFF); w.Bytes(Collation); break;
                }
                w.Bytes(w.BVarChar(reader.GetName(c)));
            }

            foreach (object[] row in rows)
            {
                w.Byte(0xD1);                                    // ROW
                for (int c = 0; c < n; c++)
                {
                    object v = row[c];
                    bool isNull = v is DBNull;
                    switch (kinds[c])
                    {
                        case Kind.Int:
                            w.Byte((byte)(isNull ? 0 : 4));
                            if (!isNull) w.Int((int)(long)v);
                            break;
                        case Kind.BigInt:
                            w.Byte((byte)(isNull ? 0 : 8));
                            if (!isNull) w.Long((long)v);
                            break;
                        case Kind.Float:
                            w.Byte((byte)(isNull ? 0 : 8));
                            if (!isNull) w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v)));
                            break;
                        case Kind.Binary:
                            w.Plp(isNull ? null : (byte[])v);
                            break;
                        default:
                            w.Plp(isNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture)));
                            break;
                    }
                }
            }
            // Every result's DONE names the SELECT command (0xC1), whatever the statement was.
            w.Done(done, DoneMore | DoneCount, 0xC1, rows.Count);
        }

        // The value of an RPC parameter: its TYPE_INFO, then the value itself.
        static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            switch (type)
            {
                case 0x26:                                       // INTN
                case 0x68:                                       // BITN
                case 0x6D:                                       // FLTN
                case 0x6F:                                       // DATETIMN
                {
                    r.ReadByte();
                    switch (r.ReadByte())
                    {
                        case 0: return null;
                        case 1: return type == 0x68 ? (object)(r.ReadByte() != 0) : r.ReadByte();
                        case 2: return r.ReadInt16();
                        case 4:
                            if (type == 0x6D) return r.ReadSingle();
                            if (type == 0x6F) return new DateTime(1900, 1, 1).AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16());
                            return r.ReadInt32();
                        default:
                            if (type == 0x6D) return r.ReadDouble();
                            if (type == 0x6F) return new DateTime(1900, 1, 1).AddDays(r.ReadInt32()).AddTicks(r.ReadUInt32() * 100000L / 3);
                            return r.ReadInt64();
                    }
                }
                case 0xE7:                                       // NVARCHAR
                case 0xEF:                                       // NCHAR
                case 0xA7:                                       // BIGVARCHAR
                case 0xAF:                                       // BIGCHAR
                {
                    ushort max = r.ReadUInt16();
                    byte[] collation = r.ReadBytes(5);
                    byte[] bytes = max == 0xFFFF ? ReadPlp(r) : ReadShortLength(r);
                    return bytes == null ? null : TextOf(type, collation, bytes);
                }
                case 0xA5:                                       // BIGVARBINARY
                case 0xAD:                                       // BIGBINARY
                    return r.ReadUInt16() == 0xFFFF ? ReadPlp(r) : ReadShortLength(r);
                case 0x63:                                       // NTEXT
                case 0x23:                                       // TEXT
                case 0x22:                                       // IMAGE
                {
                    r.ReadInt32();
                    byte[] collation = type == 0x22 ? null : r.ReadBytes(5);
                    int length = r.ReadInt32();
                    if (length == -1) return null;
                    byte[] bytes = r.ReadBytes(length);
                    return type == 0x22 ? (object)bytes : TextOf(type, collation, bytes);
                }
                default:
                    // Other parameter types, such as decimal, datetime2 or uniqueidentifier, are
                    // refused here though SQL Server accepts them; Handle turns this into an error
                    // token.
                    throw new NotSupportedException("TDS parameter type 0x" + type.ToString("X2") + " is not supported");
            }
        }

        static string TextOf(byte type, byte[] collation, byte[] bytes)
        {
            if (type == 0xE7 || type == 0xEF || type == 0x63) return Encoding.Unicode.GetString(bytes);
            int lcid = collation[0] | collation[1] << 8 | (collation[2] & 0x0F) << 16;
            return Encoding.GetEncoding(CultureInfo.GetCultureInfo(lcid).TextInfo.ANSICodePage).GetString(bytes);
        }

        static byte[] ReadShortLength(BinaryReader r)
        {
            ushort length = r.ReadUInt16();
            return length == 0xFFFF ? null : r.ReadBytes(length);
        }

        static byte[] ReadPlp(BinaryReader r)
        {
            if (r.ReadUInt64() == ulong.MaxValue) return null;
            var bytes = new MemoryStream();
            for (uint chunk; (chunk = r.ReadUInt32()) != 0;)
                bytes.Write(r.ReadBytes((int)chunk), 0, (int)chunk);
            return bytes.ToArray();
        }

        // Batches and RPC requests start with ALL_HEADERS, whose first 4 bytes are its length.
        static int HeadersLength(byte[] message) => BitConverter.ToInt32(message, 0);

        byte[] ReadMessage(out byte type)
        {
            type = 0;
            var message = new MemoryStream();
            var header = new byte[8];
            while (true)
            {
                if (!ReadFully(header)) return null;
                type = header[0];
                var body = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadFully(body)) return null;
                message.Write(body, 0, body.Length);
                if ((header[1] & 0x01) != 0) return message.ToArray();
            }
        }

        bool ReadFully(byte[] buffer)
        {
            for (int at = 0, n; at < buffer.Length; at += n)
                if ((n = stream.Read(buffer, at, buffer.Length - at)) == 0) return false;
            return true;
        }

        void Send(TokenWriter w)
        {
            byte[] data = w.ToArray();
            if (data.Length == 0) return;                        // the login reply went out before
            int at = 0;
            do
            {
                int n = Math.Min(packetSize - 8, data.Length - at);
                bool last = at + n == data.Length;
                var packet = new byte[n + 8];
                packet[0] = Reply;
                packet[1] = (byte)(last ? 1 : 0);
                packet[2] = (byte)(packet.Length >> 8);
                packet[3] = (byte)packet.Length;
                packet[5] = 51;                                  // SPID
                packet[6] = ++packetId;
                Buffer.BlockCopy(data, at, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                at += n;
            }
            while (at < data.Length);
        }
    }

    // The token stream of one reply, little-endian as TDS has it.
    sealed class TokenWriter
    {
        MemoryStream buffer = new MemoryStream();

        public int Length => (int)buffer.Length;
        public byte[] ToArray() => buffer.ToArray();
        public void Clear() => buffer = new MemoryStream();

        public void Byte(byte b) => buffer.WriteByte(b);
        public void Bytes(byte[] b) => buffer.Write(b, 0, b.Length);
        public void UShort(ushort v) => Bytes(BitConverter.GetBytes(v));
        public void UShortBE(ushort v) { Byte((byte)(v >> 8)); Byte((byte)v); }
        public void Int(int v) => Bytes(BitConverter.GetBytes(v));
        public void Long(long v) => Bytes(BitConverter.GetBytes(v));

        public byte[] BVarChar(string s) => new[] { (byte)s.Length }.Concat(Encoding.Unicode.GetBytes(s)).ToArray();
        public byte[] BVarByte(byte[] b) => new[] { (byte)b.Length }.Concat(b).ToArray();

        public void Plp(byte[] value)
        {
            if (value == null)
            {
                Long(-1);
                return;
            }
            Long(value.Length);
            if (value.Length > 0)
            {
                Int(value.Length);
                Bytes(value);
            }
            Int(0);
        }

        public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
        {
            Byte(0xE3);
            UShort((ushort)(1 + newValue.Length + oldValue.Length));
            Byte(type);
            Bytes(newValue);
            Bytes(oldValue);
        }

        public void Done(byte token, ushort status, ushort command, long rows)
        {
            Byte(token);
            UShort(status);
            UShort(command);
            Long(rows);
        }

        /// <summary>
        /// Errors carry number 50000 unless one is given, with state 1 and class 16; SQL Server
        /// sends each error's real number and severity.
        /// </summary>
        public void Error(string message, int number = 50000)
        {
            var e = new TokenWriter();
            e.Int(number);
            e.Byte(1);                                           // state
            e.Byte(16);                                          // class: an error the user can correct
            e.UShort((ushort)message.Length);
            e.Bytes(Encoding.Unicode.GetBytes(message));
            e.Bytes(BVarChar("SqlServer"));
            e.Bytes(BVarChar(""));
            e.Int(1);                                            // line
            Byte(0xAA);
            UShort((ushort)e.Length);
            Bytes(e.ToArray());
        }
    }
}
