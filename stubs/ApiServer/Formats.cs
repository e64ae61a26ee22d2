// Stand-in for the web API server's file and field encodings: the 3DES encoding of the card's
// InfoExtra fields (as CyvoVik.XForms.Data's BaseService.DecodeField and the client's ICryptographyService undo it),
// and the small real files the server hands out: partner logos (PNG), report PDFs and
// micro-database CSVs.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace ApiServer
{
    public static class Formats
    {
        /// <summary>The same value as CyvoVik.XForms.Data's BaseService.DECODE_KEY, which the client decodes with.</summary>
        const string DECODE_KEY = "DECODE_KEY_PLACEHOLDER";

        /// <summary>3DES-ECB, zero padding, key = SHA-1(DECODE_KEY) zero-filled to 24 bytes, Base64.</summary>
        public static string Encode(string text)
        {
            if (string.IsNullOrEmpty(text)) return text;
            var key = new byte[24];
            Array.Copy(SHA1.HashData(Encoding.UTF8.GetBytes(DECODE_KEY)), key, 20);
            using var des = TripleDES.Create();
            des.Key = key;
            return Convert.ToBase64String(des.EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.Zeros));
        }

        /// <summary>A one-page PDF with a title and lines of text (standard Helvetica, WinAnsi).</summary>
        public static byte[] Pdf(string title, IEnumerable<string> lines)
        {
            static string Esc(string s) => s.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
            var text = new StringBuilder($"BT /F1 15 Tf 50 790 Td ({Esc(title)}) Tj /F1 10 Tf");
            foreach (var line in lines.Take(45))
                text.Append($" 0 -16 Td ({Esc(line)}) Tj");
            text.Append(" ET");
            var latin1 = Encoding.Latin1;
            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                $"<< /Length {latin1.GetByteCount(text.ToString())} >>\nstream\n{text}\nendstream"
            };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(latin1.GetByteCount(pdf.ToString()));
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = latin1.GetByteCount(pdf.ToString());
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            foreach (var o in offsets) pdf.Append($"{o:D10} 00000 n \n");
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return latin1.GetBytes(pdf.ToString());
        }

        /// <summary>A ';'-separated CSV (UTF-8 with BOM, as spreadsheets in Spanish expect).</summary>
        public static byte[] Csv(IEnumerable<string[]> rows)
        {
            static string Field(string f) => f == null ? "" : f.IndexOfAny(new[] { ';', '"', '\n' }) >= 0 ? "\"" + f.Replace("\"", "\"\"") + "\"" : f;
            var text = string.Join("\r\n", rows.Select(r => string.Join(";", r.Select(Field)))) + "\r\n";
            return Encoding.UTF8.GetPreamble().Concat(Encoding.UTF8.GetBytes(text)).ToArray();
        }

        /// <summary>A square RGB PNG in the given colour with a white inner frame.</summary>
        public static byte[] Png(int size, byte[] rgb)
        {
            var raw = new MemoryStream();
            for (var y = 0; y < size; y++)
            {
                raw.WriteByte(0);
                for (var x = 0; x < size; x++)
                {
                    var frame = (x == size / 8 || y == size / 8 || x == size - 1 - size / 8 || y == size - 1 - size / 8)
                        && x >= size / 8 && y >= size / 8 && x <= size - 1 - size / 8 && y <= size - 1 - size / 8;
                    raw.Write(frame ? new byte[] { 255, 255, 255 } : rgb, 0, 3);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new byte[13];
            BigEndian(header, 0, (uint)size);
            BigEndian(header, 4, (uint)size);
            header[8] = 8; // bit depth
            header[9] = 2; // truecolour
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var b = new byte[4];
            BigEndian(b, 0, (uint)data.Length);
            s.Write(b);
            var typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            s.Write(typed);
            BigEndian(b, 0, Crc32(typed));
            s.Write(b);
        }

        static void BigEndian(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static uint Crc32(byte[] data)
        {
            var crc = 0xFFFFFFFFu;
            foreach (var d in data)
            {
                crc ^= d;
                for (var k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return ~crc;
        }
    }
}
