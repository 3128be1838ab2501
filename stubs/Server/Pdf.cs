// Stand-in for the energy supplier's portal web service (used for running and testing the app here),
// not the real service. Writes a minimal one-page PDF (Helvetica text, correct xref table).
using System.Text;

namespace PortalStub;

public static class Pdf
{
    public static byte[] Page(string title, IEnumerable<string> lines)
    {
        var text = $"BT /F1 16 Tf 56 780 Td ({Esc(title)}) Tj /F1 11 Tf 0 -30 Td" + string.Concat(lines.Select(l => $" ({Esc(l)}) Tj 0 -17 Td")) + " ET";
        string[] objs =
        [
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
        ];
        // One byte per character (Latin-1), so string lengths are byte offsets.
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = objs.Select((o, i) => { int at = pdf.Length; pdf.Append($"{i + 1} 0 obj\n{o}\nendobj\n"); return at; }).ToList();
        int xref = pdf.Length;
        pdf.Append($"xref\n0 {objs.Length + 1}\n0000000000 65535 f \n").Append(string.Concat(offsets.Select(o => $"{o:D10} 00000 n \n")));
        pdf.Append($"trailer\n<< /Size {objs.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }

    // Escapes the string delimiters; keeps only characters that WinAnsi shares with Latin-1.
    static string Esc(string s) => string.Concat((s ?? "").Replace("€", "EUR").Select(ch =>
        (ch is '(' or ')' or '\\' ? "\\" : "") + (ch is >= ' ' and < '\x7f' or >= '\xa0' and <= '\xff' ? ch : '?')));
}
