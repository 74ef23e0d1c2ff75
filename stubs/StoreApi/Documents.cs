/*
 * Stands in for the documents of the store API server, which can't be had here: the invoice PDF, the
 * drug-tracing ("T3": transaction information, history and statement) PDF and the T3 workbook, made
 * from the invoice's own data. PDFs are drawn with PdfSharpCore, whose own font resolver finds the
 * machine's fonts under /usr/share/fonts (DejaVu Sans, from Debian's fonts-dejavu-core); the workbook
 * is written with MiniExcel.
 */
using System.Globalization;
using KeyHubShared.Models;
using MiniExcelLibs;
using MiniExcelLibs.Attributes;
using MiniExcelLibs.OpenXml;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace StoreApi;

public static class Documents
{
    private const string Seller = "RenlaLix";
    private const string SellerAddress = "Cincinnati, OH";
    private const string FontFamily = "DejaVu Sans";
    private const string DateFormat = "MM/dd/yyyy";
    private const string T3Statement =
        "Seller has complied with each applicable subsection of FDCA Sec. 581(27)(A)-(G): it is authorized as the " +
        "Drug Supply Chain Security Act requires, received the product from an authorized trading partner with its " +
        "transaction information and statement, did not knowingly ship a suspect or illegitimate product, has systems " +
        "and processes in place to comply with verification requirements, and did not knowingly provide false " +
        "transaction information nor alter the transaction history.";

    private static readonly CultureInfo Money = CultureInfo.GetCultureInfo("en-US");

    public static byte[] InvoicePdf(Invoice invoice, WebCustomer customer)
    {
        var pdf = new PdfWriter($"{Title(invoice.InvoiceType)} {invoice.InvoiceNo}");
        pdf.Heading(Seller, Title(invoice.InvoiceType));
        pdf.Line($"{Seller}, {SellerAddress}");
        pdf.Space();
        pdf.Line($"Invoice No: {invoice.InvoiceNo}");
        pdf.Line($"Invoice Date: {invoice.InvoiceDate.ToString(DateFormat)}    Due Date: {invoice.InvoiceDueDate.ToString(DateFormat)}");
        pdf.Line($"Customer PO No: {invoice.CustomerPONo}");
        pdf.Space();
        pdf.Line("Bill To / Ship To", bold: true);
        foreach (var line in CustomerLines(customer))
        {
            pdf.Line(line);
        }
        pdf.Space();

        double[] columns = { 0, 70, 165, 385, 455 };
        pdf.Row(columns, new[] { "Item Code", "NDC", "Description", "Size", "Qty Shipped" }, bold: true);
        pdf.Rule();
        foreach (var line in invoice.Items)
        {
            pdf.Row(columns, new[] { line.ItemCode, line.NDC, line.NormalizedDescription, line.Size, line.QuantityShipped.ToString() });
        }
        pdf.Rule();
        pdf.Line($"Lines: {invoice.Items.Count}    Units: {invoice.Items.Sum(line => line.QuantityShipped)}");
        pdf.Space();
        pdf.Line($"Order Total: {invoice.OrderTotal.ToString("C2", Money)}", bold: true);
        pdf.Line($"Balance Due: {invoice.Balance.ToString("C2", Money)}", bold: true);
        pdf.Space();
        pdf.Line("Tracking Numbers: " + (invoice.TrackingNos is { Count: > 0 } ? string.Join(", ", invoice.TrackingNos) : "none"));
        return pdf.Save();
    }

    public static byte[] T3Pdf(Invoice invoice, WebCustomer customer)
    {
        var pdf = new PdfWriter($"T3 {invoice.InvoiceNo}");
        pdf.Heading(Seller, "Transaction Information, History and Statement");
        pdf.Line($"Invoice No: {invoice.InvoiceNo}    Transaction Date: {invoice.InvoiceDate.ToString(DateFormat)}    Ship Date: {invoice.InvoiceDate.ToString(DateFormat)}");
        pdf.Space();
        pdf.Line("Seller", bold: true);
        pdf.Line($"{Seller}, {SellerAddress}");
        pdf.Space();
        pdf.Line("Buyer", bold: true);
        foreach (var line in CustomerLines(customer))
        {
            pdf.Line(line);
        }
        pdf.Space();

        var number = 0;
        foreach (var line in invoice.Items)
        {
            pdf.Line($"{++number}. {line.ItemCode}  {line.NormalizedDescription} {line.Size}", bold: true);
            pdf.Line($"Transaction Information: NDC {line.NDC}, quantity {line.QuantityShipped}, size {line.Size}, " +
                     $"transaction date {invoice.InvoiceDate.ToString(DateFormat)}, ship date {invoice.InvoiceDate.ToString(DateFormat)}");
            pdf.Line($"Transaction History: sold by {Seller}, {SellerAddress}, to {customer.CustomerNo} {customer.CustomerName} " +
                     $"on invoice {invoice.InvoiceNo} of {invoice.InvoiceDate.ToString(DateFormat)}");
            pdf.Line("Transaction Statement: " + T3Statement);
            pdf.Space();
        }
        return pdf.Save();
    }

    public static byte[] T3Excel(List<Invoice> invoices, WebCustomer customer)
    {
        var rows = invoices.SelectMany(invoice => invoice.Items.Select(line => new Dictionary<string, object>
        {
            ["Invoice No"] = invoice.InvoiceNo,
            ["Invoice Date"] = invoice.InvoiceDate,
            ["Item Code"] = line.ItemCode,
            ["NDC"] = line.NDC,
            ["Description"] = line.NormalizedDescription,
            ["Size"] = line.Size,
            ["Quantity"] = line.QuantityShipped
        })).ToList();
        var configuration = new OpenXmlConfiguration
        {
            DynamicColumns = new[] { new DynamicExcelColumn("Invoice Date") { Format = DateFormat, Width = 12 } }
        };
        using var stream = new MemoryStream();
        stream.SaveAs(rows, sheetName: "T3 " + customer.CustomerNo, configuration: configuration);
        return stream.ToArray();
    }

    private static string Title(string invoiceType) => invoiceType switch
    {
        "CM" => "Credit Memo",
        "FC" => "Finance Charge",
        _ => "Invoice"
    };

    private static IEnumerable<string> CustomerLines(WebCustomer customer)
    {
        yield return $"{customer.CustomerNo} {customer.CustomerName}";
        foreach (var address in new[] { customer.ShipToAddress1, customer.ShipToAddress2, customer.ShipToAddress3 })
        {
            if (!string.IsNullOrWhiteSpace(address))
            {
                yield return address;
            }
        }
        yield return $"{customer.ShipToCity}, {customer.ShipToState}";
    }

    /// <summary>
    /// Writes lines of text down US Letter pages, wrapping long lines and starting a new page when one is full.
    /// </summary>
    private sealed class PdfWriter
    {
        private const double Margin = 40;
        private const double LineHeight = 13;

        private readonly PdfDocument _document = new();
        private readonly XFont _regular = new(FontFamily, 9, XFontStyle.Regular);
        private readonly XFont _bold = new(FontFamily, 9, XFontStyle.Bold);
        private readonly XFont _heading = new(FontFamily, 16, XFontStyle.Bold);
        private PdfPage _page = null!;
        private XGraphics _graphics = null!;
        private double _y;

        public PdfWriter(string title)
        {
            _document.Info.Title = title;
            _document.Info.Author = Seller;
            NewPage();
        }

        private double Width => _page.Width.Point - 2 * Margin;

        public void Heading(string left, string right)
        {
            Room(24);
            _graphics.DrawString(left, _heading, XBrushes.Black, new XRect(Margin, _y, Width, 20), XStringFormats.TopLeft);
            _graphics.DrawString(right, _heading, XBrushes.Black, new XRect(Margin, _y, Width, 20), XStringFormats.TopRight);
            _y += 24;
        }

        public void Line(string text, bool bold = false)
        {
            var font = bold ? _bold : _regular;
            foreach (var part in Wrap(text, font, Width))
            {
                Room(LineHeight);
                _graphics.DrawString(part, font, XBrushes.Black, new XRect(Margin, _y, Width, LineHeight), XStringFormats.TopLeft);
                _y += LineHeight;
            }
        }

        public void Row(double[] columns, string[] cells, bool bold = false)
        {
            var font = bold ? _bold : _regular;
            Room(LineHeight);
            for (var i = 0; i < cells.Length; i++)
            {
                var width = (i + 1 < columns.Length ? columns[i + 1] : Width) - columns[i] - 6;
                _graphics.DrawString(Fit(cells[i] ?? "", font, width), font, XBrushes.Black,
                    new XRect(Margin + columns[i], _y, width, LineHeight), XStringFormats.TopLeft);
            }
            _y += LineHeight;
        }

        public void Rule()
        {
            Room(6);
            _graphics.DrawLine(XPens.Black, Margin, _y + 2, Margin + Width, _y + 2);
            _y += 6;
        }

        public void Space() => _y += LineHeight / 2;

        public byte[] Save()
        {
            _graphics.Dispose();
            using var stream = new MemoryStream();
            _document.Save(stream, false);
            return stream.ToArray();
        }

        private void Room(double height)
        {
            if (_y + height > _page.Height.Point - Margin)
            {
                _graphics.Dispose();
                NewPage();
            }
        }

        private void NewPage()
        {
            _page = _document.AddPage();
            _page.Size = PdfSharpCore.PageSize.Letter;
            _graphics = XGraphics.FromPdfPage(_page);
            _y = Margin;
        }

        private IEnumerable<string> Wrap(string text, XFont font, double width)
        {
            var line = "";
            foreach (var word in text.Split(' '))
            {
                var longer = line.Length == 0 ? word : line + " " + word;
                if (line.Length > 0 && _graphics.MeasureString(longer, font).Width > width)
                {
                    yield return line;
                    line = word;
                }
                else
                {
                    line = longer;
                }
            }
            yield return line;
        }

        private string Fit(string text, XFont font, double width)
        {
            if (_graphics.MeasureString(text, font).Width <= width)
            {
                return text;
            }
            while (text.Length > 0 && _graphics.MeasureString(text + "…", font).Width > width)
            {
                text = text[..^1];
            }
            return text + "…";
        }
    }
}
