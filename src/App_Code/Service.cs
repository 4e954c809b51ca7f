/*
 * Sets up an ASMX web service instance that holds two in-memory tables, one for orders and one for
 * their line items, and appends error and test entries to text files in the application folder.
 * Field initializers run before the constructor body, so the config values and both log paths are
 * already set when the constructor builds the table schemas. If building the schemas throws, the
 * exception goes to the error log rather than to the caller. Each instance starts with its own
 * empty tables.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Data;
using System.Data.SqlClient;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using System.Web.Configuration;
using System.IO;
using System.Security.Policy;
using System.Security.Cryptography;
using System.Net.Mail;
using Newtonsoft.Json.Linq;
using System.Net.Security;
using System.Web.UI;

[WebService(Namespace = "http://192.168.1.9/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[System.Web.Script.Services.ScriptService]
public partial class Service : System.Web.Services.WebService
{
    /// <summary>
    /// Order rows table, with its columns defined in CreateOrderTable, so it is non-null once the
    /// constructor has returned without an exception.
    /// </summary>
    DataTable dtorders;
    /// <summary>
    /// Line item rows table, built in the same call as dtorders, so both share one lifetime per
    /// instance.
    /// </summary>
    DataTable dtorderitems;
    string BillInvoice;
    /// <summary>
    /// Each setting is read once per instance from appSettings, and a missing key leaves the field
    /// null.
    /// </summary>
    string baseUrl = WebConfigurationManager.AppSettings["baseUrl"];
    string consumerKey = WebConfigurationManager.AppSettings["consumerKey"];
    string consumerSecret = WebConfigurationManager.AppSettings["consumerSecret"];

    /// <summary>
    /// ASMX creates a new instance for each call, so both schemas are rebuilt on every request.
    /// </summary>
    public Service()
    {
        // Create product table schema
        CreateOrderTable();
    }

    private string jsonResponse = "";
    /// <summary>
    /// MapPath needs HttpContext.Current, so an instance can only be created inside a request; the
    /// relative name resolves against the requested virtual directory.
    /// </summary>
    private string logFilePath = HttpContext.Current.Server.MapPath("Errorlog.txt");
    private string APITestPath = HttpContext.Current.Server.MapPath("received_data.txt");
    /// <summary>
    /// Appends one timestamped entry per exception: the current time, the message and the stack
    /// trace, each on its own line.
    /// </summary>
    private void LogError(Exception ex)
    {
        // The trailing newline plus the newline from WriteLine leaves a blank line between
        // entries, and DateTime.Now is formatted with the server's current culture.
        string logMessage = DateTime.Now + "\n" + ex.Message + "\n" + ex.StackTrace + "\n";

        // With append set to true, the file is created if it is absent and added to otherwise; the
        // using block flushes and closes it after every entry.
        using (StreamWriter writer = new StreamWriter(logFilePath, true))
        {
            writer.WriteLine(logMessage);
        }
    }

    /// <summary>
    /// Writes the given text and a type label to received_data.txt; for example, log "abc" with
    /// type "x" adds the line "abc", then "x", then a blank line.
    /// </summary>
    private void APITest(string log, string type)
    {
        string logMessage = log + "\n" + type;

        using (StreamWriter writer = new StreamWriter(APITestPath, true))
        {
            writer.WriteLine(logMessage);
        }
    }

    /// <summary>
    /// Defines columns only and adds no rows, so both tables are empty after this call.
    /// </summary>
    private void CreateOrderTable()
    {
        try
        {
            // Column names become the keys that rows are read and written by, so renaming one
            // changes every lookup that uses that name.
            dtorders = new DataTable();
            dtorders.Columns.Add("id", typeof(Int32));
            dtorders.Columns.Add("parent_id", typeof(string));
            dtorders.Columns.Add("status", typeof(string));
            dtorders.Columns.Add("order_key", typeof(string));
            dtorders.Columns.Add("number", typeof(string));
            dtorders.Columns.Add("currency", typeof(string));
            dtorders.Columns.Add("version", typeof(string));
            // Boolean and DateTime columns are typed, so a value given for them must convert to
            // that type or setting the cell throws.
            dtorders.Columns.Add("prices_include_tax", typeof(Boolean));
            dtorders.Columns.Add("date_created", typeof(DateTime));
            dtorders.Columns.Add("date_modified", typeof(DateTime));
            dtorders.Columns.Add("customer_id", typeof(string));
            // Money amounts are stored as strings, so any arithmetic on them needs parsing first.
            dtorders.Columns.Add("discount_total", typeof(string));
            dtorders.Columns.Add("discount_tax", typeof(string));
            dtorders.Columns.Add("shipping_total", typeof(string));
            dtorders.Columns.Add("shipping_tax", typeof(string));
            dtorders.Columns.Add("shipping_lines", typeof(string));
            dtorders.Columns.Add("cart_tax", typeof(string));
            dtorders.Columns.Add("total", typeof(string));
            dtorders.Columns.Add("total_tax", typeof(string));
            dtorders.Columns.Add("B_first_name", typeof(string));
            dtorders.Columns.Add("B_last_name", typeof(string));
            dtorders.Columns.Add("B_company", typeof(string));
            dtorders.Columns.Add("B_address_1", typeof(string));
            dtorders.Columns.Add("B_address_2", typeof(string));
            dtorders.Columns.Add("B_city", typeof(string));
            dtorders.Columns.Add("B_state", typeof(string));
            dtorders.Columns.Add("B_postcode", typeof(string));
            dtorders.Columns.Add("B_country", typeof(string));
            dtorders.Columns.Add("B_email", typeof(string));
            dtorders.Columns.Add("B_phone", typeof(string));
            dtorders.Columns.Add("S_first_name", typeof(string));
            dtorders.Columns.Add("S_last_name", typeof(string));
            dtorders.Columns.Add("S_company", typeof(string));
            dtorders.Columns.Add("S_address_1", typeof(string));
            dtorders.Columns.Add("S_address_2", typeof(string));
            dtorders.Columns.Add("S_city", typeof(string));
            dtorders.Columns.Add("S_state", typeof(string));
            dtorders.Columns.Add("S_postcode", typeof(string));
            dtorders.Columns.Add("S_country", typeof(string));
            dtorders.Columns.Add("payment_method", typeof(string));
            dtorders.Columns.Add("payment_method_title", typeof(string));
            dtorders.Columns.Add("transaction_id", typeof(string));
            dtorders.Columns.Add("customer_note", typeof(string));
            dtorders.Columns.Add("padjust", typeof(string));
            dtorders.Columns.Add("pself", typeof(string));
            dtorders.Columns.Add("prefer", typeof(string));
            dtorders.Columns.Add("referer", typeof(string));

            // Create product table schema
            dtorderitems = new DataTable();

            // OrderId links each item row to an order and is typed Int64, so any Int32 order id
            // fits without loss.
            dtorderitems.Columns.Add("OrderId", typeof(Int64));
            dtorderitems.Columns.Add("id", typeof(Int32));
            dtorderitems.Columns.Add("name", typeof(string));
            dtorderitems.Columns.Add("sku", typeof(string));
            dtorderitems.Columns.Add("product_id", typeof(Int32));
            dtorderitems.Columns.Add("variation_id", typeof(Int32));
            dtorderitems.Columns.Add("quantity", typeof(Int32));
            dtorderitems.Columns.Add("parent_name", typeof(string));
            dtorderitems.Columns.Add("tax_class", typeof(string));
            // From here on, the price, tax and billing fields are all strings, like the money
            // columns in the order table.
            dtorderitems.Columns.Add("price", typeof(String));
            dtorderitems.Columns.Add("subtotal", typeof(String));
            dtorderitems.Columns.Add("subtotal_tax", typeof(String));
            dtorderitems.Columns.Add("total", typeof(String));
            dtorderitems.Columns.Add("total_tax", typeof(String));
            dtorderitems.Columns.Add("Billing_Product_Id", typeof(String));
            dtorderitems.Columns.Add("BillDate", typeof(String));
            dtorderitems.Columns.Add("PartNumber", typeof(String));
            dtorderitems.Columns.Add("ItemName", typeof(String));
            dtorderitems.Columns.Add("Remarks", typeof(String));
            dtorderitems.Columns.Add("MRP", typeof(String));
            dtorderitems.Columns.Add("DiscPer", typeof(String));
            dtorderitems.Columns.Add("Disc", typeof(String));
            dtorderitems.Columns.Add("UnitPrice", typeof(String));
            dtorderitems.Columns.Add("Amount", typeof(String));
            dtorderitems.Columns.Add("sprice", typeof(String));
            dtorderitems.Columns.Add("Taxable", typeof(String));
            dtorderitems.Columns.Add("sGST", typeof(String));
            dtorderitems.Columns.Add("cGST", typeof(String));
            dtorderitems.Columns.Add("iGST", typeof(String));
            dtorderitems.Columns.Add("sGSTAmount", typeof(String));
            dtorderitems.Columns.Add("cGSTAmount", typeof(String));
            dtorderitems.Columns.Add("iGSTAmount", typeof(String));
            dtorderitems.Columns.Add("HSNCode", typeof(String));
            dtorderitems.Columns.Add("GID", typeof(String));
            dtorderitems.Columns.Add("Discount", typeof(String));
            dtorderitems.Columns.Add("PCS", typeof(String));
            dtorderitems.Columns.Add("PRate", typeof(String));


        }
        catch (Exception ex)
        {
            // The exception is logged and not rethrown, so the constructor returns either way, and
            // a table may be left with only part of its columns.
            LogError(ex);
        }
    }


}
