// Part of the DevExpress XtraReports stand-in (DevExpress is not served here): PDFsharp finds no fonts
// by itself off Windows, so the PDF export takes a Cyrillic-capable sans-serif face from the system's
// font folders (Arial, else DejaVu Sans, Liberation Sans or Noto Sans).
using PdfSharp.Fonts;

namespace DevExpress.XtraPrinting;

public sealed class ReportFontResolver : IFontResolver
{
    public const string FamilyName = "Report Sans";

    private static readonly string[] RegularFiles =
        ["arial.ttf", "DejaVuSans.ttf", "LiberationSans-Regular.ttf", "NotoSans-Regular.ttf"];

    private static readonly string[] BoldFiles =
        ["arialbd.ttf", "DejaVuSans-Bold.ttf", "LiberationSans-Bold.ttf", "NotoSans-Bold.ttf"];

    private static readonly object Sync = new();

    private readonly Dictionary<string, byte[]> faces = new();

    /// <summary>Sets this resolver for PDFsharp unless another one is set already.</summary>
    public static void Register()
    {
        lock (Sync)
        {
            GlobalFontSettings.FontResolver ??= new ReportFontResolver();
        }
    }

    public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
    {
        return new FontResolverInfo(isBold ? "bold" : "regular");
    }

    public byte[] GetFont(string faceName)
    {
        lock (faces)
        {
            if (!faces.TryGetValue(faceName, out var bytes))
            {
                var path = FindFile(faceName == "bold" ? BoldFiles : RegularFiles)
                           ?? FindFile(RegularFiles)
                           ?? throw new InvalidOperationException("No TrueType font for the PDF report was found in the system's font folders.");
                faces[faceName] = bytes = File.ReadAllBytes(path);
            }

            return bytes;
        }
    }

    private static string FindFile(string[] names)
    {
        var home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        string[] folders =
        [
            Environment.GetFolderPath(Environment.SpecialFolder.Fonts),
            "/usr/share/fonts", "/usr/local/share/fonts", Path.Combine(home, ".fonts"),
            Path.Combine(home, ".local/share/fonts"), "/Library/Fonts", "/System/Library/Fonts"
        ];
        var files = folders.Where(folder => !string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            .SelectMany(folder => Directory.EnumerateFiles(folder, "*.ttf", SearchOption.AllDirectories))
            .ToList();
        return names.Select(name => files.FirstOrDefault(file => string.Equals(Path.GetFileName(file), name,
                StringComparison.OrdinalIgnoreCase)))
            .FirstOrDefault(file => file is not null);
    }
}
