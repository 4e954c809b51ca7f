using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Net;
using System.Text;
using System.Xml.Linq;
using System.Xml.Serialization;
using Xunit;

// Starts the service the way the README does (./start: the stand-ins, mono-fastcgi-server4, nginx) and keeps what it prints.
public sealed class Host : IDisposable
{
    /// <summary>
    /// Walks up from the test binaries to the first folder holding a start file; the tests also
    /// read src/web.config from there.
    /// </summary>
    public static readonly string Root = FindRoot(AppContext.BaseDirectory);
    public readonly List<string> Output = new();
    public readonly string Url;
    readonly Process process;

    public Host()
    {
        var start = new ProcessStartInfo("bash", Path.Combine(Root, "start")) { RedirectStandardOutput = true };
        process = Process.Start(start);
        // Lines arrive on a reader thread, so every access to Output takes the same lock; the
        // final event of the stream carries null Data, which is why the searches use l?.
        process.OutputDataReceived += (_, e) => { lock (Output) Output.Add(e.Data); };
        process.BeginOutputReadLine();
        var deadline = DateTime.Now.AddMinutes(5);
        // The five-minute deadline covers both waits below, the URL line and the WSDL poll, not
        // each of them separately.
        while (Url == null && DateTime.Now < deadline && !process.HasExited)
        {
            Thread.Sleep(500);
            // Substring(9) drops the nine characters of "Service: ", so "Service: X" yields X.
            lock (Output) Url = Output.FirstOrDefault(l => l?.StartsWith("Service: ") == true)?.Substring(9);
        }
        // If the script exits or never prints the URL, the fixture fails here and every test in
        // the class fails with it.
        Assert.NotNull(Url);
        using var http = new HttpClient();
        while (DateTime.Now < deadline)
        {
            // Connection errors are expected while nginx or the FastCGI server is still starting,
            // so they are swallowed and the poll retries every half second.
            try { if (http.GetAsync(Url + "?wsdl").Result.IsSuccessStatusCode) return; } catch (Exception) { }
            Thread.Sleep(500);
        }
        throw new TimeoutException("The service did not answer at " + Url);
    }

    /// <summary>
    /// TrimEnd('/') lets a base directory ending in a slash move up a level, since GetDirectoryName
    /// of "/a/b/" would only give "/a/b".
    /// </summary>
    static string FindRoot(string dir) => File.Exists(Path.Combine(dir, "start")) ? dir : FindRoot(Path.GetDirectoryName(dir.TrimEnd('/')));

    /// <summary>
    /// Kill(true) also ends the processes the script started, not just bash.
    /// </summary>
    public void Dispose() => process.Kill(true);
}

public class ServiceTests : IClassFixture<Host>
{
    static readonly XNamespace Ns = "http://192.168.1.9/";
    static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
    static readonly XElement[] AppSettings = XDocument.Load(Path.Combine(Host.Root, "src", "web.config")).Descendants("appSettings").Elements().ToArray();
    static readonly HttpClient Http = new();
    readonly Host host;

    public ServiceTests(Host host) => this.host = host;

    static string Setting(string key) => AppSettings.First(a => (string)a.Attribute("key") == key).Attribute("value").Value;

    // Calls a web method with a SOAP 1.1 envelope, as a client with a web reference does; a DataTable goes as schema and diffgram.
    HttpResponseMessage Send(string method, params (string Name, object Value)[] args)
    {
        // Each argument becomes a child element in the service namespace, in the given order; a
        // DataTable goes through Serialize instead of being written as text.
        var body = new XElement(Ns + method, args.Select(a => a.Value is DataTable table ? Serialize(table, Ns + a.Name) : new XElement(Ns + a.Name, a.Value)));
        var request = new HttpRequestMessage(HttpMethod.Post, host.Url) { Content = new StringContent(new XElement(Soap + "Envelope", new XElement(Soap + "Body", body)).ToString(), Encoding.UTF8, "text/xml") };
        // The SOAPAction is the namespace followed by the method name, in double quotes, as SOAP
        // 1.1 clients send it.
        request.Headers.Add("SOAPAction", $"\"{Ns}{method}\"");
        return Http.Send(request);
    }

    string Call(string method, params (string Name, object Value)[] args)
    {
        var response = Send(method, args);
        string text = response.Content.ReadAsStringAsync().Result;
        Assert.True(response.IsSuccessStatusCode, text);
        // Gives null when the answer has no Result element, as with DeleteBill, whose result the
        // tests ignore.
        return XDocument.Parse(text).Descendants(Ns + (method + "Result")).SingleOrDefault()?.Value;
    }

    // A failure must reach the client as a SOAP fault, not as an answer.
    void AssertFault(string method, params (string Name, object Value)[] args)
    {
        var response = Send(method, args);
        Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
        // Both checks are needed: a 500 response without a Fault element, or a Fault with another
        // status, fails.
        Assert.Contains(Soap + "Fault", XDocument.Parse(response.Content.ReadAsStringAsync().Result).Descendants().Select(e => e.Name));
    }

    static XElement Serialize(DataTable table, XName name)
    {
        var document = new XDocument();
        using (var writer = document.CreateWriter())
            new XmlSerializer(typeof(DataTable), new XmlRootAttribute(name.LocalName) { Namespace = name.NamespaceName }).Serialize(writer, table);
        return document.Root;
    }

    static HttpResponseMessage ShopVariation(int product, int variation)
    {
        var request = new HttpRequestMessage(HttpMethod.Get, $"{Setting("baseUrl")}products/{product}/variations/{variation}");
        request.Headers.Authorization = new("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(Setting("consumerKey") + ":" + Setting("consumerSecret"))));
        return Http.Send(request);
    }

    static (string, object)[] BillArgs(string po, params object[][] lines)
    {
        var table = new DataTable("reduceStock");
        // Fourteen columns; every row passed in must give its values in this order, with ints for
        // quantity, product_id and variation_id and strings elsewhere.
        foreach (var column in "name quantity product_id variation_id Billing_Product_Id PartNumber Remarks MRP UnitPrice Amount sprice Taxable GID PCS".Split(' '))
            table.Columns.Add(column, column is "quantity" or "product_id" or "variation_id" ? typeof(int) : typeof(string));
        foreach (var line in lines)
            table.Rows.Add(line);
        var args = new List<(string, object)> { ("CID", "1"), ("BillDate", "10/Dec/2026"), ("TotalQty", "4"), ("TotalItemQty", "2"), ("TaxableTotal", "1797"), ("TotalAmount", "1797"),
            ("TotalSGST", "0"), ("TotalCGST", "0"), ("TotalIGST", "0"), ("reduceStock", table), ("PaymentMode", "Online"), ("FirmID", "1"), ("FYID", "1"), ("Duedate", "10/Dec/2026") };
        // Sixteen further arguments, each sent as an empty string.
        args.AddRange("CustomerType BillTime BillMode CounterNo PaymentDetail Narration Transport Vechicle DateofSupply PlaceofSupply CO EwayBill consStationID LRNo staffID TaxType".Split(' ').Select(n => (n, (object)"")));
        args.Add(("others", "0"));
        args.Add(("PO", po));
        return args.ToArray();
    }

    string InsertBill(string po, params object[][] lines)
    {
        Call("insertBillNewCustomer", BillArgs(po, lines));
        // The bill number is read back through CheckOrderStatus by PO number, so a failed insert
        // shows up as "0".
        return Call("CheckOrderStatus", ("OrderNo", po));
    }

    [Fact]
    public void Wsdl_OffersEveryWebMethod()
    {
        string wsdl = Http.GetStringAsync(host.Url + "?wsdl").Result;
        foreach (var method in new[] { "CheckOrderStatus", "DeleteBill", "getProductIDfromBilling", "insertBillNewCustomer", "insertNewCustomer", "GetCustomer", "GetStations" })
            Assert.Contains($"<wsdl:operation name=\"{method}\">", wsdl);
    }

    [Fact]
    public void CheckOrderStatus_OrderWithNoBill_AnswersZero() => Assert.Equal("0", Call("CheckOrderStatus", ("OrderNo", "NO-SUCH-ORDER")));

    [Fact]
    public void GetProductIDfromBilling_AnswersTheSkusProductId()
    {
        Assert.Equal("2", Call("getProductIDfromBilling", ("VariationSKU", "TS-BLU-L")));
        Assert.Equal("0", Call("getProductIDfromBilling", ("VariationSKU", "NO-SUCH-SKU")));
    }

    [Fact]
    public void GetStations_AnswersTheCitysStation_Else102()
    {
        Assert.Equal("103", Call("GetStations", ("city", "Jaipur")));
        // A city with no station gets 102.
        Assert.Equal("102", Call("GetStations", ("city", "Atlantis")));
    }

    [Fact]
    public void GetCustomer_CreatesANewMobileOnce()
    {
        var args = new (string, object)[] { ("Mobile", "9000000001"), ("CustomerName", "Ravi"), ("BillDate", "01/Dec/2026"), ("stationid", "101"), ("address", "MG Road") };
        string id = Call("GetCustomer", args);
        Assert.True(int.Parse(id) > 0);
        // The second call with the same mobile must find the customer created by the first rather
        // than add another.
        Assert.Equal(id, Call("GetCustomer", args));
    }

    [Fact]
    public void InsertNewCustomer_AnswersNewIds_AndAnEmptyBillDateTakesToday()
    {
        string first = Call("insertNewCustomer", ("CustomerName", "Meera"), ("BillDate", ""), ("stationid", "101"), ("address", "Park Street"), ("mobile", "9000000002"));
        string second = Call("insertNewCustomer", ("CustomerName", "Meera"), ("BillDate", "02/Dec/2026"), ("stationid", "101"), ("address", "Park Street"), ("mobile", "9000000003"));
        Assert.NotEqual(first, second);
        string line = "AddCustomer @CName=Meera, @Date=" + DateTime.Now.ToString("dd/MMM/yyyy", CultureInfo.InvariantCulture);
        // the stand-in's output reaches the test on its own thread, maybe after the answer
        Assert.True(SpinWait.SpinUntil(() => { lock (host.Output) return host.Output.Any(l => l?.StartsWith(line) == true); }, 5000), line);
    }

    [Fact]
    public void InsertBillNewCustomer_CreatesTheBill_AndPushesTheSoldProductsStockToTheShop()
    {
        string billNo = InsertBill("WC-1001",
            new object[] { "T-Shirt Red M", 3, 501, 601, "1", "TS-RED-M", "", "499", "499", "1497", "499", "1497", "1", "3" },
            new object[] { "Gift Wrap", 1, 502, 602, "0", "GIFT", "", "300", "300", "300", "300", "300", "1", "1" },
            new object[] { "T-Shirt Blue L", 1, 504, 604, "2", "TS-BLU-L", "", "499", "499", "499", "499", "499", "1", "1" },
            new object[] { "Mug White", 2, 503, 605, "3", "MUG-WHT", "", "250", "250", "500", "250", "500", "1", "2" });
        // Gift Wrap has Billing_Product_Id "0", so it is expected to give no push to the shop,
        // which the NotFound check below confirms.
        Assert.NotEqual("0", billNo);
        // the opening stock (branch 1) less what was sold; each push to the shop must let go of its connection
        foreach (var (product, variation, stock) in new[] { (501, 601, 7), (504, 604, 5), (503, 605, 10) })
        {
            var response = ShopVariation(product, variation);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains($"\"stock_quantity\":{stock}", response.Content.ReadAsStringAsync().Result);
        }
        Assert.Equal(HttpStatusCode.NotFound, ShopVariation(502, 602).StatusCode);
        // A line with a null quantity must make the whole call fail as a fault.
        AssertFault("insertBillNewCustomer", BillArgs("WC-1003", new object[] { "Mug White", null, 503, 605, "3", "MUG-WHT", "", "250", "250", "250", "250", "250", "1", "1" }));
    }

    [Fact]
    public void DeleteBill_RemovesTheBill()
    {
        string billNo = InsertBill("WC-1002", new object[] { "Mug White", 1, 503, 603, "3", "MUG-WHT", "", "250", "250", "250", "250", "250", "1", "1" });
        Assert.NotEqual("0", billNo);
        Call("DeleteBill", ("Invoice", billNo));
        // Once deleted, the PO number no longer finds a bill, so the answer falls back to "0".
        Assert.Equal("0", Call("CheckOrderStatus", ("OrderNo", "WC-1002")));
        AssertFault("DeleteBill"); // no Invoice: the procedure refuses
    }
}
