/*
 * Declares a partial web service class with an empty body, plus a set of plain data-holder classes
 * made only of public string auto-properties. None of them has behaviour, shared state or required
 * call order. Each class holds one flat record, and every value is kept as text, including
 * amounts, quantities and dates. Any parsing, formatting or validation therefore happens wherever
 * these records are filled or read.
 */
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Security.Cryptography;
using HttpContext = System.Web.HttpContext;
using Newtonsoft.Json;

public partial class Service : System.Web.Services.WebService
{
}

/// <summary>
/// Holds one customer's identity, contact and location fields. CustomerId is a string, so
/// comparisons are textual: "10" and "010" count as different customers.
/// </summary>
public class CustomerShow
{
    public string CustomerId { get; set; }
    public string CustomerName { get; set; }
    public string Address { get; set; }
    public string Mobile { get; set; }
    public string StationID { get; set; }
    public string City { get; set; }
    public string CodeState { get; set; }
}

/// <summary>
/// Pairs bill identifiers with bill totals. A property left unset stays null, since nothing here
/// supplies defaults.
/// </summary>
public class SaleDetail
{
    public string BillNo { get; set; }
    public string Series { get; set; }
    public string Invoice { get; set; }
    public string BillDate { get; set; }
    public string CustomerName { get; set; }
    public string CO { get; set; }
    public string Address { get; set; }

    /// <summary>
    /// Totals are strings, so they must be parsed before arithmetic. Adding "5" and "3" as strings
    /// gives "53", not 8.
    /// </summary>
    public string TotalQuantity { get; set; }
    public string TotalItems { get; set; }
    public string Others { get; set; }
    public string CashDiscount { get; set; }
    public string Discount { get; set; }
    public string TotalAmount { get; set; }
    public string Naration { get; set; }
    public string Payment { get; set; }
    public string EwayBill { get; set; }
}
/// <summary>
/// Carries a bill's header, tax and shipping fields in one flat record. Nothing ties SGST, CGST and
/// IGST to TaxType, so whoever sets them must keep them consistent.
/// </summary>
public class OldBillDetail
{
    public string BillNo { get; set; }
    public string BillDate { get; set; }
    public string CustomerName { get; set; }
    public string CustomerMobile { get; set; }
    public string PaymentMode { get; set; }
    public string Address { get; set; }
    public string City { get; set; }
    public string CustomerStateandCode { get; set; }
    public string TotalQuantity { get; set; }
    public string Total { get; set; }
    public string Discount { get; set; }
    public string TotalAmount { get; set; }
    public string Narration { get; set; }
    public string Others { get; set; }

    public string SGST { get; set; }
    public string CGST { get; set; }
    public string IGST { get; set; }
    public string TaxType { get; set; }

    public string TransportMode { get; set; }
    public string VehicleNo { get; set; }
    public string DateTimeofSupply { get; set; }
    public string PlaceofSupply { get; set; }
    public string CO { get; set; }
    public string Invoice { get; set; }
    public string Series { get; set; }
    public string Cess { get; set; }
    public string EwayBill { get; set; }
    public string DueDate { get; set; }

    public string CustomerType { get; set; }

    public string BillMode { get; set; }
    public string BillTime { get; set; }
    public string GRNo { get; set; }
    public string SupplyState { get; set; }
    public string GSTIN { get; set; }

}
/// <summary>
/// Despite its class name, this holds a customer name and customer ID pair.
/// </summary>
public class CompanyName
{
    public string CustomerName { get; set; }
    public string CustomerID { get; set; }
}
/// <summary>
/// One row per item. ItemQty and ItemAmt are text, so sorting rows by them orders lexically and
/// puts "100" before "20".
/// </summary>
public class SaleByItem
{
    public string ItemName { get; set; }
    public string ItemQty { get; set; }
    public string ItemAmt { get; set; }
}
/// <summary>
/// One row per Month with its TotalAmount. Month is free text, so nothing limits it to twelve
/// values or to one format.
/// </summary>
public class YearWiseSale
{
    public string Month { get; set; }
    public string TotalAmount { get; set; }

}

/// <summary>
/// Holds one line item's identity, quantities, prices, tax rates and amounts side by side. Derived
/// values such as Amount and the tax amounts are stored rather than computed, so they match their
/// inputs only if the code filling them keeps them in step.
/// </summary>
public class InsertItemDetail
{
    public string ProductID { get; set; }
    public string PartNumber { get; set; }
    public string ItemName { get; set; }
    public string TotalQty { get; set; }
    public string Price { get; set; }
    public string UnitPrice { get; set; }
    public string Amount { get; set; }
    public string SPrice { get; set; }

    public string Taxable { get; set; }
    public string SGST { get; set; }
    public string CGST { get; set; }
    public string IGST { get; set; }
    public string SGSTAmount { get; set; }
    public string CGSTAmount { get; set; }
    public string IGSTAmount { get; set; }
    public string ItemGroupID { get; set; }
    public string DiscountAmount { get; set; }
    public string ProductQty { get; set; }
    public string ProductRate { get; set; }
    public string DiscountPer { get; set; }
    public string Disc { get; set; }
    public string HSNCode { get; set; }
    public string Remarks { get; set; }
}
