/*
 * Plain data holders for the values named by their properties. Each property is an
 * auto-implemented String with public get and set, and each class adds only an empty public
 * parameterless constructor. No class holds logic, validation or shared state, so any numeric or
 * date meaning in these strings must be parsed and checked by the code that fills or reads them.
 * The Json.NET namespaces are imported, but no member here uses them.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class OldBillPaymentDetail
{
    /// <summary>
    /// The empty parameterless constructor lets callers create an instance with new and then fill
    /// it through the property setters.
    /// </summary>
    public OldBillPaymentDetail()
    {

    }
    public String Payment { get; set; }
    public String LedgerID { get; set; }
    public String Particulars { get; set; }
    public String Narration { get; set; }
}

public class LedgerDetail
{
    public LedgerDetail()
    {

    }
    public String TNo { get; set; }
    public String Date { get; set; }
    public String Type { get; set; }
    public String Invoice { get; set; }
    public String Details { get; set; }
    /// <summary>
    /// Amount is text, so any non-numeric string is accepted as is, and sums or numeric sorting
    /// need a parse first.
    /// </summary>
    public String Amount { get; set; }
}

public class PaymentDetail
{
    public PaymentDetail()
    {
    }
    public String CurrentDate { get; set; }
    public String fDNo { get; set; }
    public String CustomerName { get; set; }
    public String DebitCredit { get; set; }
    public String VoucherType { get; set; }
}

public class HighSale
{
    public HighSale()
    {
    }
    public String ProductId { get; set; }
    public String ItemName { get; set; }
    /// <summary>
    /// Qty is a string, so ordering by it as text compares character by character, placing "9"
    /// after "10".
    /// </summary>
    public String Qty { get; set; }
}
public class ProductShow
{
    public ProductShow()
    {

    }
    public String ProductId { get; set; }
    public String ItemGroup { get; set; }
    public String PartNumber { get; set; }
    public String ProductName { get; set; }
    public String SalePrice { get; set; }
    public String GroupName { get; set; }
    public String IGSTID { get; set; }
    public String CGSTID { get; set; }
    public String SGSTID { get; set; }
    public String SGST { get; set; }
    public String CGST { get; set; }
    public String IGST { get; set; }
    public String Discount { get; set; }
}
public class DayWiseSale
{
    public DayWiseSale()
    {
    }
    public String BillDate { get; set; }
    public String Amount { get; set; }
    public String Bill { get; set; }
}
public class InsertBillDetail
{
    public InsertBillDetail()
    {

    }
    public String Result { get; set; }
    public String BillNo { get; set; }
    public String Invoice { get; set; }
}
public class LoginResponse
{
    public LoginResponse()
    {

    }
    public String Result { get; set; }
}
public class StaffShow
{
    public StaffShow()
    {

    }
    public String StaffID { get; set; }
    public String StaffName { get; set; }
}
public class GetPaymentModes
{
    public GetPaymentModes()
    {

    }
    public String CustomerId { get; set; }
    public String CustomerName { get; set; }
}
public class InsertSale
{
    public InsertSale()
    {

    }
    public String fPID { get; set; }
    /// <summary>
    /// Rates and Qty are kept as text, so multiplying them needs both parsed, and an empty or null
    /// value fails that parse.
    /// </summary>
    public String Rates { get; set; }
    public String Qty { get; set; }
}
public class InsertPaymentDetail
{
    public InsertPaymentDetail()
    {

    }
    public String PaymentID { get; set; }
    public String PaidAmount { get; set; }
}
