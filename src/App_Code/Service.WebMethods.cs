/*
 * Exposes SOAP web methods over a SQL Server billing database and pushes resulting stock levels to
 * an online store's REST API. Every database call builds its own connection from the
 * "MyDBConnection" connection string, so nothing is shared between calls except class-level
 * members such as BillInvoice, baseUrl, consumerKey and consumerSecret. Creating a bill follows a
 * fixed chain: insertBillNewCustomer writes the bill header, then reduceStockOnBill posts one
 * negative stock line per item, then CalculateStockbyProductId re-totals each product and sends it
 * through UpdateVariationStock, and last BillCustomerAccount posts the ledger entries. Lookup
 * methods log errors and return a sentinel ("0", "102" or null), while the write methods log and
 * rethrow.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;
using System.Web.Services;


public partial class Service : System.Web.Services.WebService
{
    /// <summary>
    /// Finds the bill number recorded against a purchase order. Returns "0" both when no row
    /// matches and when the query fails, so a caller cannot tell the two apart. If a row exists but
    /// BillNo is DBNull, ToString yields an empty string rather than "0".
    /// </summary>
    [WebMethod]
    public string CheckOrderStatus(string OrderNo)
    {
        try
        {

            string connectionString = ConfigurationManager.ConnectionStrings["MyDBConnection"].ConnectionString;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = connection;
                cmd.CommandType = CommandType.Text;
                // The order number is passed as a parameter, not concatenated into the SQL text.
                cmd.CommandText = "Select BillNo from RBill Where PONumber=@OrderNo";
                cmd.Parameters.AddWithValue("@OrderNo", OrderNo);
                connection.Open();
                object exists = cmd.ExecuteScalar();
                if (exists == null)
                {
                    return "0";
                }
                else
                {
                    return exists.ToString();
                }
            }
        }
        catch (Exception ex)
        {
            LogError(ex);
            return "0";
        }
    }
    [WebMethod]
    public void DeleteBill(string Invoice)
    {
        try
        {
            string connectionString = ConfigurationManager.ConnectionStrings["MyDBConnection"].ConnectionString;
            using (SqlConnection con = new SqlConnection(connectionString))
            {
                SqlCommand cmd = new SqlCommand();
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@BID", Invoice);
                cmd.Connection = con;
                cmd.CommandText = "APIDeleteBill";
                if (con.State != ConnectionState.Open)
                {
                    con.Open();
                }
                cmd.ExecuteNonQuery();
                con.Close();
            }
        }
        catch (Exception ex)
        {
            LogError(ex);
            throw;
        }
    }
    /// <summary>
    /// Maps a store SKU to the billing ProductId by matching the Products.PartNumber column.
    /// Returns "0" on no match or on error. "0" is also the Billing_Product_Id value that
    /// CalculateStockbyProductId skips when it syncs stock.
    /// </summary>
    [WebMethod]
    public string getProductIDfromBilling(string VariationSKU)
    {
        try
        {

            string connectionString = ConfigurationManager.ConnectionStrings["MyDBConnection"].ConnectionString;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = connection;
                cmd.CommandType = CommandType.Text;
                cmd.CommandText = "Select ProductId from Products Where PartNumber=@Partnumber";
                cmd.Parameters.AddWithValue("@Partnumber", VariationSKU);
                connection.Open();
                object exists = cmd.ExecuteScalar();
                if (exists == null)
                {
                    return "0";
                }
                else
                {
                    return exists.ToString();
                }
            }
        }
        catch (Exception ex)
        {
            LogError(ex);
            return "0";
        }
    }
    /// <summary>
    /// Creates a sale bill and then runs the follow-up steps in order: stock lines, store stock
    /// sync, customer ledger. Each step opens its own connection and no transaction spans them. If
    /// a later step throws, the rows already written stay in the database, and the exception is
    /// logged and rethrown to the caller.
    /// </summary>
    [WebMethod]
    public void insertBillNewCustomer(string CID, string BillDate, string TotalQty, string TotalItemQty, string TaxableTotal, string TotalAmount, string TotalSGST, string TotalCGST, string TotalIGST, DataTable reduceStock, string PaymentMode, string FirmID, string FYID, string Duedate,
                string CustomerType, string BillTime, string BillMode, string CounterNo, string PaymentDetail, string Narration, string Transport, string Vechicle, string DateofSupply, string PlaceofSupply, string CO, string EwayBill, string consStationID, string LRNo, string staffID, string TaxType, string others = "0", string PO = "")
    {
        try
        {
            string strResult = "";
            DateTime utc = DateTime.UtcNow;
            TimeZoneInfo INDIAN_ZONE = TimeZoneInfo.FindSystemTimeZoneById("India Standard Time");
            string d = TimeZoneInfo.ConvertTimeFromUtc(utc, INDIAN_ZONE).ToString("dd/MMM/yyyy");

            string connectionString = ConfigurationManager.ConnectionStrings["MyDBConnection"].ConnectionString;

            //Define insert query
            using (SqlConnection insertConnection = new SqlConnection(connectionString))
            {
                SqlCommand insertCommand = new SqlCommand();
                insertCommand.Connection = insertConnection;
                insertCommand.CommandType = CommandType.StoredProcedure;
                insertCommand.CommandText = "APIGenerateBillNewCustomer";
                insertCommand.Parameters.AddWithValue("@CID", CID);
                insertCommand.Parameters.AddWithValue("@BillDate", BillDate);
                insertCommand.Parameters.AddWithValue("@TotalQuantity", TotalQty);
                insertCommand.Parameters.AddWithValue("@TotalItems", TotalItemQty);
                insertCommand.Parameters.AddWithValue("@Total", TaxableTotal);
                // Cash discount, discount, points and cess are always sent as "0"; the caller has
                // no way to set them.
                insertCommand.Parameters.AddWithValue("@CashDiscount", "0");
                insertCommand.Parameters.AddWithValue("@Discount", "0");
                insertCommand.Parameters.AddWithValue("@TotalAmount", TotalAmount);
                insertCommand.Parameters.AddWithValue("@Others", others);
                insertCommand.Parameters.AddWithValue("@sgst", TotalSGST);
                insertCommand.Parameters.AddWithValue("@cgst", TotalCGST);
                insertCommand.Parameters.AddWithValue("@igst", TotalIGST);
                insertCommand.Parameters.AddWithValue("@Payment", PaymentMode);
                insertCommand.Parameters.AddWithValue("@TaxType",TaxType);//for interstate or intestate
                insertCommand.Parameters.AddWithValue("@Narration", Narration);
                insertCommand.Parameters.AddWithValue("@Transport", Transport);
                insertCommand.Parameters.AddWithValue("@Vechicle", Vechicle);

                insertCommand.Parameters.AddWithValue("@DateofSupply", DateofSupply);
                insertCommand.Parameters.AddWithValue("@PlaceofSupply", PlaceofSupply);
                insertCommand.Parameters.AddWithValue("@CO", CO);
                insertCommand.Parameters.AddWithValue("@EwayBill", EwayBill);
                insertCommand.Parameters.AddWithValue("@Points", "0");
                insertCommand.Parameters.AddWithValue("@StaffId", staffID);

                // Consignee name, address and GST are always blank; only the consignee station
                // comes from the caller.
                insertCommand.Parameters.AddWithValue("@consName", "");
                insertCommand.Parameters.AddWithValue("@consAddress", "");
                insertCommand.Parameters.AddWithValue("@consGST", "");
                insertCommand.Parameters.AddWithValue("@consStationID", consStationID);

                insertCommand.Parameters.AddWithValue("@Series", "Sale");
                //Cess  carry on for bills
                insertCommand.Parameters.AddWithValue("@Cess", "0");//for gst
                // The bill is recorded as fully paid: Paid equals TotalAmount and PaidBy is fixed
                // to "P".
                insertCommand.Parameters.AddWithValue("@Paid", TotalAmount);
                //Flash status can be carried to this param
                insertCommand.Parameters.AddWithValue("@PaidBy", "P");
                insertCommand.Parameters.AddWithValue("@FirmID", FirmID);
                insertCommand.Parameters.AddWithValue("@FYID", FYID);

                insertCommand.Parameters.AddWithValue("@Duedate", Duedate);//parameter new

                //optional
                if (CustomerType != "")
                {
                    insertCommand.Parameters.AddWithValue("@CustomerType ", CustomerType);
                }
                if (BillTime != "")
                {
                    insertCommand.Parameters.AddWithValue("@BillTime", BillTime);
                }
                if (BillMode != "")
                {
                    insertCommand.Parameters.AddWithValue("@BillMode ", BillMode);
                }
                if (CounterNo != "")
                {
                    insertCommand.Parameters.AddWithValue("@CounterNo  ", CounterNo);//for bill generation terminal
                }
                // LRNo and the purchase order number are always sent. PO defaults to an empty
                // string when the caller does not supply it.
                insertCommand.Parameters.AddWithValue("@LRNo  ", LRNo);//for bill lr number from ecommerce
                insertCommand.Parameters.AddWithValue("@PONumber", PO);

                insertCommand.Connection = insertConnection;
                if (insertConnection.State != ConnectionState.Open)
                {
                    insertConnection.Open();
                }


                    // Only the first result row is read. Its Result column becomes the bill number
                    // used by every later step, and its Invoice column is stored in the
                    // class-level BillInvoice. If the procedure returns no row, strResult stays ""
                    // and the later steps still run with an empty bill number.
                    SqlDataReader DR = insertCommand.ExecuteReader();
                    if (DR.Read())
                    {
                    strResult = DR["Result"].ToString();
                    BillInvoice = DR["Invoice"].ToString();
                }
                insertCommand.Parameters.Clear();
                // The stock lines must be written before CalculateStockbyProductId runs, because
                // that method sums the StockRegister rows that include this bill's negative
                // quantities.
                reduceStockOnBill(strResult,reduceStock,BillDate);
                CalculateStockbyProductId(reduceStock);
                // The customer is posted as having paid "0" here, and the CO value is used as the
                // ledger narration.
                BillCustomerAccount(BillDate, CID, strResult, TotalAmount, "0", CO, TaxableTotal, TotalCGST, TotalSGST, TotalIGST, PaymentMode, FirmID,FYID);

            }
        }
        catch (Exception ex)
        {
            LogError(ex);
            throw;
        }
    }
    /// <summary>
    /// Writes one InsertPurchaseItems call of type "Sale" for each row of reduceStock. Each row
    /// must supply Billing_Product_Id, PartNumber, name, Remarks, quantity, MRP, UnitPrice, Amount,
    /// sprice, Taxable, GID and PCS. An empty table writes nothing. A failing row stops the loop,
    /// leaves the earlier rows committed, and is rethrown after logging.
    /// </summary>
    public void reduceStockOnBill(string BillNo, DataTable reduceStock, string BillDate)
    {
        try
        {
            string connectionString = ConfigurationManager.ConnectionStrings["MyDBConnection"].ConnectionString;
            using (SqlConnection insertConnection = new SqlConnection(connectionString))
            {
                foreach (DataRow dr in reduceStock.Rows)
                {
                    using (SqlCommand cmd = new SqlCommand("InsertPurchaseItems"))
                    {
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@BillDate", BillDate);
                        cmd.Parameters.AddWithValue("@Invoice", BillNo);
                        cmd.Parameters.AddWithValue("@Type", "Sale");
                        cmd.Parameters.AddWithValue("@ProductID", dr["Billing_Product_Id"]);
                        cmd.Parameters.AddWithValue("@PartNumber", dr["PartNumber"]);
                        cmd.Parameters.AddWithValue("@ItemName", dr["name"]);
                        cmd.Parameters.AddWithValue("@Remarks", dr["Remarks"]);
                        cmd.Parameters.AddWithValue("@Qty", -1 * Convert.ToDouble(dr["quantity"]));
                        cmd.Parameters.AddWithValue("@MRP", dr["MRP"]);
                        cmd.Parameters.AddWithValue("@DiscPer", 0);
                        cmd.Parameters.AddWithValue("@Disc", 0);
                        cmd.Parameters.AddWithValue("@UnitPrice", dr["UnitPrice"]);
                        cmd.Parameters.AddWithValue("@Amount", dr["Amount"]);
                        cmd.Parameters.AddWithValue("@Sprice", dr["sprice"]);
                        cmd.Parameters.AddWithValue("@Pstatus", "NC");
                        cmd.Parameters.AddWithValue("@Taxable", dr["Taxable"]);
                        // Per-line tax rates and amounts are zero; taxes are carried only on the
                        // bill header written by insertBillNewCustomer.
                        cmd.Parameters.AddWithValue("@sGST", 0);
                        cmd.Parameters.AddWithValue("@cGST", 0);
                        cmd.Parameters.AddWithValue("@iGST", 0);
                        cmd.Parameters.AddWithValue("@sGSTAmount", 0);
                        cmd.Parameters.AddWithValue("@cGSTAmount", 0);
                        cmd.Parameters.AddWithValue("@iGSTAmount", 0);
                        cmd.Parameters.AddWithValue("@HSNCode", "");
                        cmd.Parameters.AddWithValue("@UOM", "0");
                        cmd.Parameters.AddWithValue("@GID", dr["GID"]);
                        cmd.Parameters.AddWithValue("@Discount", Convert.ToDouble(0));
                        cmd.Parameters.AddWithValue("@Insurance", "0.00");
                        cmd.Parameters.AddWithValue("@x", "0.00");
                        cmd.Parameters.AddWithValue("@y", "0.00");
                        cmd.Parameters.AddWithValue("@Pcs", dr["PCS"]);
                        cmd.Parameters.AddWithValue("@Unit", "Pcs.");// m2, l,kg
                        cmd.Parameters.AddWithValue("@Cess", "0.00");
                        cmd.Parameters.AddWithValue("@CessAmount", "0.00");
                        cmd.Parameters.AddWithValue("@PRate", 0);
                        cmd.Parameters.AddWithValue("@Profit", "0");
                        cmd.Connection = insertConnection;
                        // The connection opens on the first row and is reused for every later row
                        // within the same using block.
                        if (insertConnection.State != ConnectionState.Open)
                        {
                            insertConnection.Open();
                        }
                        cmd.ExecuteNonQuery();
                        cmd.Parameters.Clear();
                    }
                }

            }

        }
        catch (Exception ex)
        {
            LogError(ex);
            throw;
        }

    }
    /// <summary>
    /// Posts the bill to the ledger as two entries. The first, through APIcustomerAccounts, charges
    /// the customer: Amount is TotalAmount and paidAmount is PaidByCustomer. The second, through
    /// customerAccounts, is booked to account CID "3" with the real customer in fCustomer and the
    /// two amounts swapped. For example, with TotalAmount "1500" and PaidByCustomer "0", the first
    /// entry has Amount 1500 and paid 0, and the second has paid 1500 and Amount 0.
    /// </summary>
    public void BillCustomerAccount(string BillDate,string CID,string BillNo, string TotalAmount,string PaidByCustomer,string Narration,string Taxable,string CGST,string SGST,string IGST, string PaymentMode, string FirmID,string FYID)
    {
        try
        {
            string connectionString = ConfigurationManager.ConnectionStrings["MyDBConnection"].ConnectionString;
            using (SqlConnection insertConnection = new SqlConnection(connectionString))
            {
                using (SqlCommand cmd = new SqlCommand("APIcustomerAccounts"))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@billDate", BillDate);
                    cmd.Parameters.AddWithValue("@CID", CID);
                    cmd.Parameters.AddWithValue("@BillNo", BillNo);
                    cmd.Parameters.AddWithValue("@paidAmount", PaidByCustomer);//Paid Credit 
                    cmd.Parameters.AddWithValue("@Amount", TotalAmount);
                    cmd.Parameters.AddWithValue("@Naration","BillAmount-"+Narration);
                    cmd.Parameters.AddWithValue("@fCustomer", 0);
                    cmd.Parameters.AddWithValue("@Type", "Sale");
                    cmd.Parameters.AddWithValue("@PaymentMode", PaymentMode);
                    cmd.Parameters.AddWithValue("@FirmID", FirmID);
                    cmd.Parameters.AddWithValue("@FYID", FYID);
                    // BranchID is filled from FirmID in both entries.
                    cmd.Parameters.AddWithValue("@BranchID", FirmID);
                    cmd.Connection = insertConnection;
                    if (insertConnection.State != ConnectionState.Open)
                    {
                        insertConnection.Open();
                    }
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }
                // This second entry sends no @PaymentMode parameter.
                using (SqlCommand cmd = new SqlCommand("customerAccounts"))
                {
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@billDate", BillDate);
                    cmd.Parameters.AddWithValue("@CID", "3");
                    cmd.Parameters.AddWithValue("@BillNo", BillNo);
                    cmd.Parameters.AddWithValue("@paidAmount", TotalAmount);//Paid Credit 
                    cmd.Parameters.AddWithValue("@Amount", PaidByCustomer);
                    cmd.Parameters.AddWithValue("@Naration", "Advance-" + Narration);
                    cmd.Parameters.AddWithValue("@fCustomer", CID);
                    cmd.Parameters.AddWithValue("@Type", "Sale");
                    cmd.Parameters.AddWithValue("@FirmID", FirmID);
                    cmd.Parameters.AddWithValue("@FYID", FYID);

                    cmd.Parameters.AddWithValue("@BranchID", FirmID);
                    cmd.Connection = insertConnection;
                    if (insertConnection.State != ConnectionState.Open)
                    {
                        insertConnection.Open();
                    }
                    cmd.ExecuteNonQuery();
                    cmd.Parameters.Clear();
                }
            }

        }
        catch (Exception ex)
        {
            LogError(ex);
            throw;
        }
    }
    /// <summary>
    /// Creates a customer through the AddCustomer procedure and returns the first column of its
    /// first row, used by GetCustomer as the customer id. If the procedure returns no row, ToString
    /// throws; that error and any database error are logged and the method returns null.
    /// </summary>
    [WebMethod]
    public string insertNewCustomer(string CustomerName, string BillDate, string stationid, string address, string mobile)
    {
        try
        {
            DateTime utc = DateTime.UtcNow;
            TimeZoneInfo INDIAN_ZONE = TimeZoneInfo.FindSystemTimeZoneById("India Standard Time");
            DateTime indianTime = TimeZoneInfo.ConvertTimeFromUtc(utc, INDIAN_ZONE);
            string d= indianTime.ToString("dd/MMM/yyyy");
            string connectionString = ConfigurationManager.ConnectionStrings["MyDBConnection"].ConnectionString;
            using (SqlConnection insertConnection = new SqlConnection(connectionString))
            {
                SqlCommand insertCommand = new SqlCommand();
                insertCommand.Connection = insertConnection;
                insertCommand.CommandType = CommandType.StoredProcedure;
                insertCommand.CommandText = "AddCustomer";
                insertCommand.Parameters.AddWithValue("@CName", CustomerName);
                // When no bill date is given, the server's local clock supplies the date in
                // dd/MMM/yyyy form. The India-time value computed above is not used here.
                insertCommand.Parameters.AddWithValue("@Date", BillDate == "" ? DateTime.Now.ToString("dd/MMM/yyyy") : BillDate);
                insertCommand.Parameters.AddWithValue("@SID", stationid);
                insertCommand.Parameters.AddWithValue("@address", address);
                insertCommand.Parameters.AddWithValue("@CellNo", mobile);

                insertCommand.Connection = insertConnection;
                if (insertConnection.State != ConnectionState.Open)
                {
                    insertConnection.Open();
                }
                return insertCommand.ExecuteScalar().ToString();
            }
        }
        catch (Exception ex)
        {
            LogError(ex);
            return null;
        }

    }
    /// <summary>
    /// Looks up a customer id by mobile number. If no row is found, it falls through to
    /// insertNewCustomer, which opens a second connection while this one is still open. Returns the
    /// existing or new id, an empty string if the stored id is DBNull, or null on error.
    /// </summary>
    [WebMethod]
    public string GetCustomer(string Mobile, string CustomerName, string BillDate, string stationid, string address)
    {
        try
        {
            string connectionString = ConfigurationManager.ConnectionStrings["MyDBConnection"].ConnectionString;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = connection;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "APIGetCustomer";
                cmd.Parameters.AddWithValue("@Mobile", Mobile);
                connection.Open();
                object exists = cmd.ExecuteScalar();
                if (exists == null)
                {
                    return insertNewCustomer(CustomerName, BillDate, stationid, address, Mobile);
                }
                else
                {
                    return exists.ToString();
                }
            }
        }
        catch (Exception ex)
        {
            LogError(ex);
            return null;
        }
    }
    /// <summary>
    /// Returns the first value produced by APIGetStations for the given city, or "102" when there
    /// is no row or the call fails. An empty city is sent as an empty string, not as null.
    /// </summary>
    [WebMethod]
    public string GetStations(string city= "")
    {
        try
        {
            string connectionString = ConfigurationManager.ConnectionStrings["MyDBConnection"].ConnectionString;
            using (SqlConnection connection = new SqlConnection(connectionString))
            {
                SqlCommand cmd = new SqlCommand();
                cmd.Connection = connection;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandText = "APIGetStations";
                cmd.Parameters.AddWithValue("@City", city);
                connection.Open();
                object exists = cmd.ExecuteScalar();
                if (exists == null)
                {
                    return "102";
                }
                else
                {
                    return exists.ToString();
                }
            }
        }
        catch (Exception Ex)
        {
            LogError(Ex);
            return "102";
        }
    }




    /// <summary>
    /// For each item whose Billing_Product_Id is not "0", recomputes that product's total stock and
    /// sends it to the store variation named by the row's product_id and variation_id. Errors are
    /// logged but not rethrown, so a sync failure does not fail the bill. A failure does, however,
    /// skip the remaining rows. The "0"/"1" result from UpdateVariationStock is ignored.
    /// </summary>
    private void CalculateStockbyProductId(DataTable reduceStock)
    {
        try
        {
            string connectionString = ConfigurationManager.ConnectionStrings["MyDBConnection"].ConnectionString;
            using (SqlConnection insertConnection = new SqlConnection(connectionString))
            {
                foreach (DataRow dr in reduceStock.Rows)
                {
                    if (dr["Billing_Product_Id"].ToString() != "0")
                    {
                        // The stock is summed only over firm 1, and only over StockRegister rows
                        // whose BranchID is 1 or null. Because of the LEFT JOIN and isnull, a
                        // product with no register rows yields 0 rather than null. The scalar is
                        // null only when no Products row matches. Example: register quantities 10
                        // and -3 give 7.
                        using (SqlCommand cmd = new SqlCommand("SELECT isnull(SUM(StockRegister.Qty),0) as 'Stock' FROM Products AS p LEFT OUTER JOIN StockRegister ON p.ProductId = StockRegister.ProductId and isnull(StockRegister.BranchID,1)=1     where p.FirmID=1 and p.ProductId=@ProductId"))
                        {
                            cmd.CommandType = CommandType.Text;
                            
                            cmd.Parameters.AddWithValue("@ProductID", dr["Billing_Product_Id"]);
                            cmd.Connection = insertConnection;
                            if (insertConnection.State != ConnectionState.Open)
                            {
                                insertConnection.Open();
                            }
                            object exists = cmd.ExecuteScalar();
                            if (exists!=null)
                            {
                                UpdateVariationStock(dr["product_id"].ToString(), dr["variation_id"].ToString(),exists.ToString());
                            }
                            cmd.Parameters.Clear();
                        }
                    }
                }
            }

        }
        catch (Exception ex)
        {
            LogError(ex);
        }

    }

    /// <summary>
    /// Sets a store variation's stock with an HTTP PUT to baseUrl +
    /// "products/{ProductId}/variations/{VariationId}", using JSON that turns on stock management.
    /// For ProductId "12", VariationId "34" and Stock "7", the URL ends in
    /// products/12/variations/34 and the body is {"manage_stock": true,"stock_quantity": 7}.
    /// Returns "1" on HTTP 200 and "0" otherwise.
    /// </summary>
    public string UpdateVariationStock(string ProductId, string VariationId,string Stock)
    {
        try
        {
            // This setting is process-wide on ServicePointManager, so it also applies to every
            // later outgoing request in the application domain.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            string url = baseUrl + "products/" + ProductId + "/variations/" + VariationId;// add product id and variation id after slash.
            // Stock is inserted unquoted, so it must be numeric text for the body to be valid
            // JSON.
            string data = @"{""manage_stock"": true,""stock_quantity"": "+ Stock +"}";// data to Updated
            var webRequest = (HttpWebRequest)WebRequest.Create(url);
            webRequest.Method = "PUT";
            webRequest.ContentType = "application/json";
            // Builds Basic authentication from consumerKey and consumerSecret joined by a colon,
            // encoded as ASCII and then Base64.
            var svcCredentials = Convert.ToBase64String(Encoding.ASCII.GetBytes(consumerKey + ":" + consumerSecret));
            webRequest.Headers[HttpRequestHeader.Authorization] = "Basic " + svcCredentials;
            using (StreamWriter streamWriter = new StreamWriter(webRequest.GetRequestStream()))
            {
                streamWriter.Write(data);
            }
            // GetResponse throws a WebException for error status codes, so those reach the catch
            // block and return "0". The else branch handles non-error statuses other than 200.
            using (var webResponse = (HttpWebResponse)webRequest.GetResponse())
            {
                if (webResponse.StatusCode == HttpStatusCode.OK)
                {
                    return "1";
                }
                else
                {
                    return "0";
                }
            }
        }
        catch (Exception ex)
        {
            LogError(ex);
            return "0";
        }
        
    }
}
