// The media files of the customer apps, made on this server: each picture is a gradient whose colours come from its
// path, scaled to the size asked (the crop helper) and encoded as PNG; sounds are WAV tones whose length comes from
// their path; files are small PDF documents; web pages are plain HTML.
using System.IO.Compression;
using System.Text;

namespace TelmerixServer;

public static class Media
{
    const int PictureSide = 400;

    /// <summary>The picture at path, scaled to width x height (a side left empty or 0 keeps the ratio, both empty: full size).</summary>
    public static byte[] Picture(string path, int? width, int? height)
    {
        int w = width > 0 ? width.Value : height > 0 ? height.Value : PictureSide;
        int h = height > 0 ? height.Value : w;
        w = Math.Min(w, 4000);
        h = Math.Min(h, 4000);
        byte[] seed = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(path ?? string.Empty));
        var raw = new MemoryStream();
        for (int y = 0; y < h; y++)
        {
            raw.WriteByte(0); // no filter
            for (int x = 0; x < w; x++)
            {
                // The source picture is PictureSide wide: each target pixel takes the source pixel under it.
                int sx = x * PictureSide / w, sy = y * PictureSide / h;
                raw.WriteByte((byte)(seed[0] + sx / 2));
                raw.WriteByte((byte)(seed[1] + sy / 2));
                raw.WriteByte(seed[2]);
            }
        }

        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        var header = new MemoryStream();
        WriteInt(header, w);
        WriteInt(header, h);
        header.Write(new byte[] { 8, 2, 0, 0, 0 });
        Chunk(png, "IHDR", header.ToArray());
        var compressed = new MemoryStream();
        using (var zlib = new ZLibStream(compressed, CompressionLevel.Fastest, true))
            zlib.Write(raw.ToArray());
        Chunk(png, "IDAT", compressed.ToArray());
        Chunk(png, "IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    /// <summary>A mono 8 kHz WAV tone of 2 to 9 seconds, pitch and length taken from its path.</summary>
    public static byte[] Sound(string path)
    {
        const int rate = 8000;
        int seconds = 2 + (path ?? string.Empty).Length % 8;
        int samples = rate * seconds;
        var wav = new MemoryStream();
        var writer = new BinaryWriter(wav);
        writer.Write(Encoding.ASCII.GetBytes("RIFF"));
        writer.Write(36 + samples);
        writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
        writer.Write(16);
        writer.Write((short)1);
        writer.Write((short)1);
        writer.Write(rate);
        writer.Write(rate);
        writer.Write((short)1);
        writer.Write((short)8);
        writer.Write(Encoding.ASCII.GetBytes("data"));
        writer.Write(samples);
        double frequency = 220 + (path ?? string.Empty).Sum(c => c) % 440;
        for (int i = 0; i < samples; i++)
            writer.Write((byte)(128 + 100 * Math.Sin(2 * Math.PI * frequency * i / rate)));
        writer.Flush();
        return wav.ToArray();
    }

    /// <summary>A one-page PDF document showing its title.</summary>
    public static byte[] Pdf(string title)
    {
        string text = (title ?? string.Empty).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        string stream = $"BT /F1 18 Tf 72 720 Td ({text}) Tj ET";
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {stream.Length} >>\nstream\n{stream}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        int xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (int offset in offsets)
            pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    /// <summary>An SVG icon: a circle in the colour of its path.</summary>
    public static string Svg(string path)
    {
        byte[] seed = System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(path ?? string.Empty));
        return $"<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"48\" height=\"48\"><circle cx=\"24\" cy=\"24\" r=\"20\" fill=\"#{seed[0]:x2}{seed[1]:x2}{seed[2]:x2}\"/></svg>";
    }

    static void WriteInt(Stream stream, int value) => stream.Write(new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value });

    static void Chunk(Stream png, string type, byte[] data)
    {
        WriteInt(png, data.Length);
        byte[] typeAndData = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
        png.Write(typeAndData);
        WriteInt(png, (int)Crc(typeAndData));
    }

    static uint Crc(byte[] bytes)
    {
        uint crc = 0xFFFFFFFF;
        foreach (byte b in bytes)
        {
            crc ^= b;
            for (int k = 0; k < 8; k++)
                crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
        }
        return crc ^ 0xFFFFFFFF;
    }
}
