// The bill documents the stand-in server hands out: a one-page PDF (plain PDF 1.4, Helvetica text) written from the
// bill's figures.
using System.Globalization;
using System.Text;
using CYVETO.Api.PublicInterface.Models;

namespace CyvetoApiServer;

/// <summary>
/// Builds a one-page PDF bill as ASCII text: escapes each line into a content stream, numbers five
/// objects, records each object's byte offset for the cross-reference table, then writes the
/// trailer pointing at it.
/// </summary>
public static class Pdf
{
    public static byte[] Bill(CustomerDetails customer, Schedule schedule, BillDetails bill)
    {
        var uk = CultureInfo.GetCultureInfo("en-GB");
        var lines = new[]
        {
            "Your water bill " + bill.BillReference,
            customer.DisplayName + ", customer " + customer.ReferenceNumber,
            schedule?.BillingAddress?.Line1 + ", " + schedule?.BillingAddress?.Postcode,
            $"Bill date {bill.BillDate.ToString("d MMMM yyyy", uk)}",
            $"For {bill.From.ToString("d MMMM yyyy", uk)} to {bill.To.ToString("d MMMM yyyy", uk)}",
            $"Amount due {(bill.TotalAmountDue + bill.TotalAmountAdjusted).ToString("C", uk)}"
        };
        var text = new StringBuilder("BT /F1 14 Tf 50 780 Td 20 TL\n");
        foreach (var line in lines)
            text.Append('(').Append(line.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)").Replace("£", "GBP ")).Append(") Tj T*\n");
        text.Append("ET");
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>",
            $"<< /Length {Encoding.ASCII.GetByteCount(text.ToString())} >>\nstream\n{text}\nendstream"
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = Encoding.ASCII.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets)
            pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }
}
