// Stand-in for SQL Server: speaks just enough TDS 7.4 for the SqlClient of Mono (corefx's, managed SNI,
// no encryption), keeps the billing tables in memory, loaded from seed.txt, and runs on them the
// statements and stored procedures that the service sends. Anything else gets an ERROR token.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;

class Row : Dictionary<string, string>
{
    public Row() : base(StringComparer.OrdinalIgnoreCase) { }
    public string Get(string column) => TryGetValue(column, out var value) ? value : throw new ArgumentException($"Procedure or function expects parameter '@{column}', which was not supplied.");
}

record Answer(string[] Columns, List<string[]> Rows);

static class SqlServer
{
    const string StockQuery = "SELECT isnull(SUM(StockRegister.Qty),0) as 'Stock' FROM Products AS p LEFT OUTER JOIN StockRegister ON p.ProductId = StockRegister.ProductId and isnull(StockRegister.BranchID,1)=1     where p.FirmID=1 and p.ProductId=@ProductId";
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    static readonly Dictionary<string, List<Row>> Tables = new(StringComparer.OrdinalIgnoreCase);
    static readonly Dictionary<string, int> LastIds = new();

    static readonly Dictionary<string, Func<Row, Answer>> Commands = new(StringComparer.OrdinalIgnoreCase)
    {
        ["Select BillNo from RBill Where PONumber=@OrderNo"] = p => Select("RBill", "PONumber", p.Get("OrderNo"), "BillNo"),
        ["Select ProductId from Products Where PartNumber=@Partnumber"] = p => Select("Products", "PartNumber", p.Get("Partnumber"), "ProductId"),
        [StockQuery] = p => One(new[] { "Stock" }, Stock(p.Get("ProductId"))),
        ["APIGetStations"] = p => Select("Stations", "City", p.Get("City"), "StationID"),
        ["APIGetCustomer"] = p => Select("Customers", "CellNo", p.Get("Mobile"), "CustomerId"),
        ["AddCustomer"] = p => One(new[] { "CustomerId" }, Insert("Customers", "CustomerId", p, "CName", "Date", "SID", "address", "CellNo")),
        ["APIGenerateBillNewCustomer"] = p =>
        {
            string billNo = Insert("RBill", "BillNo", p, "CID", "BillDate", "TotalAmount", "PONumber", "Series");
            p["Invoice"] = p["Series"] + "-" + billNo;
            return One(new[] { "Result", "Invoice" }, billNo, p["Invoice"]);
        },
        ["InsertPurchaseItems"] = p => { Insert("StockRegister", null, p, "ProductID", "Qty", "Invoice", "Type", "BillDate"); return null; },
        ["APIcustomerAccounts"] = Ledger,
        ["customerAccounts"] = Ledger,
        ["APIDeleteBill"] = p =>
        {
            string billNo = p.Get("BID");
            Tables["RBill"].RemoveAll(r => Same(r.GetValueOrDefault("BillNo"), billNo));
            Tables["StockRegister"].RemoveAll(r => Same(r.GetValueOrDefault("Invoice"), billNo) && Same(r.GetValueOrDefault("Type"), "Sale"));
            Tables["Ledger"].RemoveAll(r => Same(r.GetValueOrDefault("BillNo"), billNo));
            return null;
        },
    };

    static Answer Ledger(Row p)
    {
        Insert("Ledger", null, p, "CID", "BillNo", "Amount", "Type");
        return null;
    }

    // Strings compare as under the collation above: case-insensitive, trailing blanks ignored.
    static bool Same(string a, string b) => a != null && b != null && string.Equals(a.TrimEnd(), b.TrimEnd(), StringComparison.OrdinalIgnoreCase);

    static Answer One(string[] columns, params string[] values) => new(columns, new List<string[]> { values });

    static Answer Select(string table, string column, string value, string result) =>
        new(new[] { result }, Tables[table].Where(r => Same(r.GetValueOrDefault(column), value)).Select(r => new[] { r[result] }).ToList());

    static string Stock(string productId)
    {
        double sum = Tables["Products"].Any(p => Same(p["ProductId"], productId) && Same(p["FirmID"], "1"))
            ? Tables["StockRegister"].Where(s => Same(s.GetValueOrDefault("ProductId"), productId) && Same(s.GetValueOrDefault("BranchID") ?? "1", "1"))
                .Sum(s => double.Parse(s.GetValueOrDefault("Qty") ?? "0", CultureInfo.InvariantCulture))
            : 0;
        return sum.ToString(CultureInfo.InvariantCulture);
    }

    // Adds the row, after checking the columns it cannot be without; idColumn, if any, gets the table's next id.
    static string Insert(string table, string idColumn, Row row, params string[] required)
    {
        foreach (var column in required)
            row.Get(column);
        if (idColumn != null)
            row[idColumn] = (LastIds[table] = LastIds.GetValueOrDefault(table) + 1).ToString();
        Tables[table].Add(row);
        return idColumn == null ? null : row[idColumn];
    }

    public static void Run(int port, string seedFile)
    {
        foreach (var table in new[] { "Products", "StockRegister", "Stations", "Customers", "RBill", "Ledger" })
            Tables[table] = new List<Row>();
        foreach (var line in File.ReadAllLines(seedFile).Where(l => l.Contains('|')))
        {
            var fields = line.Split('|');
            var row = new Row();
            foreach (var field in fields.Skip(1))
                row[field.Split('=')[0]] = field.Substring(field.IndexOf('=') + 1);
            Tables[fields[0]].Add(row);
        }
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => Serve(client)).Start();
        }
    }

    static void Serve(TcpClient client)
    {
        using var stream = client.GetStream();
        try
        {
            while (true)
            {
                var (type, message) = Receive(stream);
                Send(stream, type switch
                {
                    0x12 => new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF, 15, 0, 0, 0, 0, 0, 2, 0, 0 }, // PRELOGIN: version 15, encryption not supported
                    0x10 => Login(),
                    0x03 => Rpc(message),
                    _ => Error("Only RPC requests are supported by this stand-in."),
                });
            }
        }
        catch (EndOfStreamException) { }
        catch (IOException) { }
    }

    static (byte, byte[]) Receive(Stream stream)
    {
        var message = new MemoryStream();
        var header = new byte[8];
        do
        {
            stream.ReadExactly(header);
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(body);
            message.Write(body);
        } while ((header[1] & 1) == 0);
        return (header[0], message.ToArray());
    }

    static void Send(Stream stream, byte[] data)
    {
        for (int at = 0, packet = 1; ; packet++)
        {
            int size = Math.Min(4088, data.Length - at);
            bool last = at + size == data.Length;
            stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, (byte)packet, 0 });
            stream.Write(data, at, size);
            if (last)
                return;
            at += size;
        }
    }

    static byte[] Tokens(Action<BinaryWriter> write)
    {
        var buffer = new MemoryStream();
        using (var writer = new BinaryWriter(buffer))
            write(writer);
        return buffer.ToArray();
    }

    static void ByteString(BinaryWriter w, string s) { w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

    static void EnvChange(BinaryWriter w, byte type, byte[] value)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(value.Length + 2));
        w.Write(type);
        w.Write(value);
        w.Write((byte)0); // old value: empty
    }

    static byte[] Login() => Tokens(w =>
    {
        EnvChange(w, 1, Tokens(v => ByteString(v, "Billing")));
        // The packet size is fixed at 4096 whatever the client asked for in LOGIN7.
        EnvChange(w, 4, Tokens(v => ByteString(v, "4096")));
        EnvChange(w, 7, new byte[] { 5 }.Concat(Collation).ToArray());
        w.Write((byte)0xAD); // LOGINACK: SQL interface, TDS 7.4
        w.Write((ushort)(1 + 4 + 1 + 2 * 4 + 4));
        w.Write(new byte[] { 1, 0x74, 0, 0, 4 });
        ByteString(w, "Stub");
        w.Write(new byte[] { 15, 0, 0, 0 });
        Done(w, 0xFD, 0, 0);
    });

    static void Done(BinaryWriter w, byte token, ushort status, long count)
    {
        w.Write(token);
        w.Write(status);
        w.Write((ushort)0);
        w.Write(count);
    }

    static byte[] Error(string text) => Tokens(w =>
    {
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + 2 * text.Length + 1 + 1 + 4));
        // Every error carries number 50000, state 1 and class 16, unlike SQL Server, which gives
        // each error its own number, such as 2812 for a stored procedure it cannot find.
        w.Write(50000);
        w.Write((byte)1);
        w.Write((byte)16);
        w.Write((ushort)text.Length);
        w.Write(Encoding.Unicode.GetBytes(text));
        w.Write((ushort)0); // server and procedure names: empty
        w.Write(1);
        Done(w, 0xFE, 2, 0);
    });

    static byte[] Rpc(byte[] message)
    {
        try
        {
            return Run(message);
        }
        catch (Exception e)
        {
            return Error(e.Message);
        }
    }

    static byte[] Run(byte[] message)
    {
        var r = new BinaryReader(new MemoryStream(message));
        r.BaseStream.Position = r.ReadInt32(); // ALL_HEADERS
        int nameLength = r.ReadUInt16();
        string name = nameLength == 0xFFFF ? (r.ReadUInt16() == 10 ? "sp_executesql" : "?") : Encoding.Unicode.GetString(r.ReadBytes(2 * nameLength));
        r.ReadUInt16(); // option flags
        var parameters = new Row();
        var unnamed = new List<string>();
        while (r.BaseStream.Position < message.Length)
        {
            string parameter = Encoding.Unicode.GetString(r.ReadBytes(2 * r.ReadByte()));
            bool byDefault = (r.ReadByte() & 2) != 0; // status flags: a parameter whose value is left to its default is not supplied
            string value = Value(r);
            if (parameter == "")
                unnamed.Add(value);
            else if (!byDefault)
                parameters[parameter.TrimStart('@').TrimEnd()] = value;
        }
        if (name == "sp_executesql")
            name = unnamed[0];
        Console.WriteLine(name + " " + string.Join(", ", parameters.Select(p => $"@{p.Key}={p.Value}")));
        // Statements are matched as whole text against the table above, ignoring case, so any
        // other wording, even with different spacing, is refused; SQL Server would parse and run
        // it.
        if (!Commands.TryGetValue(name, out var command))
            return Error($"Could not find stored procedure '{name}'.");
        Answer answer;
        lock (Tables)
            answer = command(parameters);
        return Tokens(w =>
        {
            if (answer != null)
            {
                // Every result column is sent as nvarchar(4000), so ids and stock that SQL Server
                // would return as numbers reach the client as strings.
                w.Write((byte)0x81); // COLMETADATA: nvarchar(4000) columns
                w.Write((ushort)answer.Columns.Length);
                foreach (var column in answer.Columns)
                {
                    w.Write(0);
                    w.Write((ushort)1);
                    w.Write((byte)0xE7);
                    w.Write((ushort)8000);
                    w.Write(Collation);
                    ByteString(w, column);
                }
                foreach (var row in answer.Rows)
                {
                    w.Write((byte)0xD1);
                    foreach (var value in row)
                    {
                        var bytes = value == null ? null : Encoding.Unicode.GetBytes(value);
                        w.Write((ushort)(bytes?.Length ?? 0xFFFF));
                        w.Write(bytes ?? Array.Empty<byte>());
                    }
                }
            }
            Done(w, 0xFE, 0x10, answer?.Rows.Count ?? 1);
        });
    }

    // A parameter's TYPE_INFO and value, as text: nvarchar, intn, fltn or null.
    static string Value(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case 0xE7:
                r.ReadUInt16();
                r.ReadBytes(Collation.Length);
                int length = r.ReadUInt16();
                return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
            case 0x26:
                r.ReadByte();
                return r.ReadByte() switch { 0 => null, 1 => r.ReadByte().ToString(), 2 => r.ReadInt16().ToString(), 4 => r.ReadInt32().ToString(), _ => r.ReadInt64().ToString() };
            case 0x6D:
                r.ReadByte();
                return r.ReadByte() switch { 0 => null, 4 => r.ReadSingle().ToString(CultureInfo.InvariantCulture), _ => r.ReadDouble().ToString(CultureInfo.InvariantCulture) };
            case 0x1F:
                return null;
            default:
                // Parameters of other types, such as datetime, decimal or bit, are refused, where
                // SQL Server accepts them.
                throw new NotSupportedException($"Parameter type 0x{type:X2} is not supported by this stand-in.");
        }
    }
}
