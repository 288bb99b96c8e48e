// Stand-in for SQL Server: speaks TDS to the page's SqlClient and hands each batch and RPC to MariaDB.
using System.Data.SqlTypes;
using System.Net;
using System.Net.Sockets;
using System.Text;
using MySqlConnector;

Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
listener.Start();
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() =>
    {
        try { new Tds(client.GetStream(), args[1]).Serve(); }
        catch (Exception e) { Console.Error.WriteLine(e.Message); }
        finally { client.Close(); }
    }).Start();
}

class Tds(Stream s, string connStr)
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    static readonly Encoding U = Encoding.Unicode, Ansi = Encoding.GetEncoding(1252);
    static readonly DateTime Epoch = new(1900, 1, 1);
    readonly MemoryStream buf = new();
    BinaryWriter w;
    MySqlConnection db;
    int packetSize = 4096;
    byte[] kinds;

    public void Serve()
    {
        w = new BinaryWriter(buf);
        try
        {
            while (Read(out var type) is { } m)
            {
                byte done = type == 3 ? (byte)0xFE : (byte)0xFD;
                try
                {
                    if (type == 0x12) PreLogin();
                    else if (type == 0x10) Login(m);
                    else Run(type == 3 ? Rpc(m) : Batch(m), done);
                }
                catch (Exception e)
                {
                    // Errors carry MariaDB's error number, or 50000 for other failures, rather
                    // than the numbers SQL Server gives for the same fault.
                    Error(e is MySqlException x ? x.Number : 50000, e.Message);
                    Done(done, 2, 0, 0);
                }
                Send();
            }
        }
        finally { db?.Dispose(); }
    }

    byte[] Read(out byte type)
    {
        var m = new MemoryStream();
        var h = new byte[8];
        type = 0;
        do
        {
            if (s.ReadAtLeast(h, 8, false) < 8) return null;
            type = h[0];
            var body = new byte[(h[2] << 8 | h[3]) - 8];
            s.ReadExactly(body);
            m.Write(body);
        } while ((h[1] & 1) == 0); // status bit 0: end of message; reset-connection bits are ignored
        return m.ToArray();
    }

    void Send()
    {
        var d = buf.ToArray();
        buf.SetLength(0);
        int max = packetSize - 8, id = 1;
        for (int o = 0; ; o += max)
        {
            int n = Math.Min(max, d.Length - o);
            bool last = o + n >= d.Length;
            var p = new byte[n + 8];
            p[0] = 4; p[1] = (byte)(last ? 1 : 0); p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8); p[6] = (byte)id++;
            Array.Copy(d, o, p, 8, n);
            s.Write(p);
            if (last) break;
        }
    }

    void PreLogin()
    {
        // VERSION at 11 (6 bytes), ENCRYPTION at 17 (1 byte) = NOT_SUP, so the login is not wrapped in TLS
        w.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 15, 0, 0x07, 0xD0, 0, 0, 2 });
    }

    /// <summary>
    /// No user name or password is checked, and MariaDB is opened with the connection string given
    /// at start-up, whereas SQL Server refuses a login it cannot authenticate.
    /// </summary>
    void Login(byte[] m)
    {
        packetSize = BitConverter.ToInt32(m, 8);
        string dbName = U.GetString(m, BitConverter.ToUInt16(m, 68), BitConverter.ToUInt16(m, 70) * 2);
        db = new MySqlConnection(connStr);
        db.Open();
        if (dbName == "") dbName = db.Database;
        Env(1, dbName.Length, U.GetBytes(dbName));
        Env(7, 5, Collation);
        var prog = U.GetBytes("Microsoft SQL Server");
        w.Write((byte)0xAD); w.Write((ushort)(10 + prog.Length)); w.Write((byte)1);
        w.Write(new[] { m[7], m[6], m[5], m[4] }); // the client's TDS version, big-endian
        w.Write((byte)(prog.Length / 2)); w.Write(prog); w.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        var size = packetSize.ToString();
        Env(4, size.Length, U.GetBytes(size));
        Done(0xFD, 0, 0, 0);
    }

    void Env(byte type, int n, byte[] v)
    {
        w.Write((byte)0xE3); w.Write((ushort)(v.Length + 3)); w.Write(type); w.Write((byte)n); w.Write(v); w.Write((byte)0);
    }

    void Done(byte token, ushort status, ushort cmd, long count)
    {
        w.Write(token); w.Write(status); w.Write(cmd); w.Write(count);
    }

    void Error(int number, string msg)
    {
        w.Write((byte)0xAA); w.Write((ushort)(14 + msg.Length * 2)); w.Write(number); w.Write((byte)1); w.Write((byte)16);
        w.Write((ushort)msg.Length); w.Write(U.GetBytes(msg)); w.Write((byte)0); w.Write((byte)0); w.Write(0);
    }

    MySqlCommand Batch(byte[] m)
    {
        int h = BitConverter.ToInt32(m, 0); // skip ALL_HEADERS
        return new MySqlCommand(U.GetString(m, h, m.Length - h), db);
    }

    MySqlCommand Rpc(byte[] m)
    {
        int p = BitConverter.ToInt32(m, 0);
        int U16() { p += 2; return BitConverter.ToUInt16(m, p - 2); }
        string Str(int chars) { p += chars * 2; return U.GetString(m, p - chars * 2, chars * 2); }
        byte[] Plp()
        {
            long total = BitConverter.ToInt64(m, p); p += 8;
            if (total == -1) return null;
            var ms = new MemoryStream();
            for (int c; (c = BitConverter.ToInt32(m, p)) != 0; p += c) { p += 4; ms.Write(m, p, c); }
            p += 4;
            return ms.ToArray();
        }
        int nl = U16();
        // Of the procedures called by ID, only sp_executesql is known; any other becomes "?",
        // which names no routine, whereas SQL Server runs its built-in procedures.
        string name = nl == 0xFFFF ? (U16() == 10 ? "sp_executesql" : "?") : Str(nl).Trim(); // ProcID 10: sp_executesql
        p += 2; // option flags
        var vals = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        var ps = new List<KeyValuePair<string, object>>();
        while (p < m.Length)
        {
            string pn = Str(m[p++]).TrimStart('@');
            p++; // status flags
            byte t = m[p++];
            object v;
            if (t == 0xE7 || t == 0xA7) // NVARCHAR, VARCHAR: max length, collation, then value or PLP chunks
            {
                int max = U16(); p += 5;
                byte[] b;
                if (max == 0xFFFF) b = Plp();
                else { int n = U16(); b = n == 0xFFFF ? null : m[p..(p += n)]; }
                v = b == null ? null : (t == 0xE7 ? U : Ansi).GetString(b);
            }
            else if (t == 0x26 || t == 0x6F || t == 0x68) // INTN, DATETIMN, BITN
            {
                p++;
                int n = m[p++];
                v = n == 0 ? null : t == 0x68 ? m[p] != 0 : t == 0x6F ? Epoch.AddDays(BitConverter.ToInt32(m, p)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(m, p + 4) / 0.3))
                    : n == 8 ? BitConverter.ToInt64(m, p) : n == 4 ? BitConverter.ToInt32(m, p) : n == 2 ? BitConverter.ToInt16(m, p) : m[p];
                p += n;
            }
            else throw new NotSupportedException($"parameter type 0x{t:X2}");
            vals[pn] = v;
            ps.Add(new(pn, v));
        }
        if (name == "sp_executesql") // statement, declarations, then the values, bound by name
        {
            var x = new MySqlCommand((string)ps[0].Value, db);
            foreach (var kv in ps.Skip(2)) x.Parameters.AddWithValue("@" + kv.Key, kv.Value ?? DBNull.Value);
            return x;
        }
        var q = new MySqlCommand("select PARAMETER_NAME from information_schema.PARAMETERS where SPECIFIC_SCHEMA = database() and SPECIFIC_NAME = @n and ROUTINE_TYPE = 'PROCEDURE' order by ORDINAL_POSITION", db);
        q.Parameters.AddWithValue("@n", name);
        var names = new List<string>();
        using (var r = q.ExecuteReader()) while (r.Read()) names.Add(r.GetString(0));
        // Arguments are matched to the routine's declared parameters by name and passed in their
        // declared order. A missing one becomes NULL and an extra one is dropped, whereas SQL
        // Server uses a declared default or raises an error in either case.
        var c = new MySqlCommand($"CALL {name}({string.Join(",", names.Select(_ => "?"))})", db);
        foreach (var n in names) c.Parameters.Add(new MySqlParameter { Value = vals.GetValueOrDefault(n) ?? DBNull.Value });
        return c;
    }

    void Run(MySqlCommand c, byte done)
    {
        using var r = c.ExecuteReader();
        do
        {
            if (r.FieldCount == 0) continue;
            Meta(r);
            long n = 0;
            for (; r.Read(); n++) Row(r);
            Done(done == 0xFE ? (byte)0xFF : (byte)0xFD, 0x11, 0xC1, n); // MORE | COUNT, SELECT
        } while (r.NextResult());
        r.Close();
        int ra = r.RecordsAffected;
        Done(done, (ushort)(ra >= 0 ? 0x10 : 0), 0xC5, Math.Max(ra, 0));
    }

    void Meta(MySqlDataReader r)
    {
        var cols = r.GetColumnSchema();
        kinds = new byte[r.FieldCount];
        w.Write((byte)0x81); w.Write((ushort)r.FieldCount);
        for (int i = 0; i < r.FieldCount; i++)
        {
            w.Write(0); w.Write((ushort)1); // user type, nullable
            var t = r.GetFieldType(i);
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Boolean: w.Write((byte)0x68); w.Write((byte)1); kinds[i] = 1; break;
                case TypeCode.SByte or TypeCode.Byte or TypeCode.Int16 or TypeCode.UInt16 or TypeCode.Int32:
                    w.Write((byte)0x26); w.Write((byte)4); kinds[i] = 4; break;
                case TypeCode.UInt32 or TypeCode.Int64 or TypeCode.UInt64: w.Write((byte)0x26); w.Write((byte)8); kinds[i] = 8; break;
                // Single and Double both go out as 8-byte floats, and decimals always carry
                // precision 38, whereas SQL Server reports each column's declared type and
                // precision.
                case TypeCode.Single or TypeCode.Double: w.Write((byte)0x6D); w.Write((byte)8); kinds[i] = 9; break;
                case TypeCode.DateTime: w.Write((byte)0x6F); w.Write((byte)8); kinds[i] = 10; break;
                case TypeCode.Decimal:
                    kinds[i] = (byte)(100 + (cols[i].NumericScale ?? 0));
                    w.Write(new byte[] { 0x6A, 17, 38, (byte)(kinds[i] - 100) }); break;
                default:
                    if (t == typeof(byte[])) { w.Write((byte)0xA5); w.Write((ushort)0xFFFF); kinds[i] = 2; }
                    else { w.Write((byte)0xE7); w.Write((ushort)0xFFFF); w.Write(Collation); kinds[i] = 0; }
                    break;
            }
            w.Write((byte)r.GetName(i).Length); w.Write(U.GetBytes(r.GetName(i)));
        }
    }

    void Row(MySqlDataReader r)
    {
        w.Write((byte)0xD1);
        for (int i = 0; i < kinds.Length; i++)
        {
            object v = r.GetValue(i);
            int k = kinds[i];
            bool plp = k is 0 or 2;
            if (v is DBNull) { if (plp) w.Write(-1L); else w.Write((byte)0); continue; }
            if (plp)
            {
                var b = k == 2 ? (byte[])v : U.GetBytes(Convert.ToString(v));
                w.Write((long)b.Length);
                if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
                w.Write(0);
                continue;
            }
            w.Write((byte)(k < 100 ? (k > 8 ? 8 : k) : 17));
            if (k == 1) w.Write(Convert.ToBoolean(v));
            else if (k == 4) w.Write(Convert.ToInt32(v));
            else if (k == 8) w.Write(Convert.ToInt64(v));
            else if (k == 9) w.Write(Convert.ToDouble(v));
            else if (k == 10)
            {
                var d = (DateTime)v;
                w.Write((d.Date - Epoch).Days); w.Write((uint)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
            }
            else
            {
                var d = SqlDecimal.ConvertToPrecScale(new SqlDecimal((decimal)v), 38, k - 100);
                w.Write((byte)(d.IsPositive ? 1 : 0));
                foreach (var x in d.Data) w.Write(x);
            }
        }
    }
}
