/*
 * Runs CreateReportService's zone reports against a SQLite project built here, then checks the
 * written xlsx or pdf for zone and device names. MakeReport seeds a fresh database with Seed and
 * calls the service with SaveTo, whose save answer is a proxy IStorageFile pointing at a file in
 * the temporary folder. The constructor puts a no-op xdg-open script first on PATH; Dispose
 * restores PATH, clears SQLite pools and deletes the folder. PdfText pulls the shown text out of
 * PDF pages so the assertions can search it.
 */
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Platform.Storage;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using NPOI.XSSF.UserModel;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Helpers;
using TallaRen.Vesta.Configurator.Models.Enum;
using TallaRen.Vesta.Configurator.Services;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Group = TallaRen.Vesta.Vesta.DB.Entities.Group;
using Panel = TallaRen.Vesta.Vesta.DB.Entities.Devices.Panel;
using Xunit;

namespace Configurator.Tests;

/// <summary>
/// Zone reports through CreateReportService as the ribbon runs them, on a .svc made here; the
/// save picker answers with a file in the test folder.
/// </summary>
public sealed class ReportTests : IDisposable
{
    private readonly string dir = Directory.CreateTempSubdirectory("reports").FullName;
    /// <summary>
    /// PATH as it was before the constructor changed it. Dispose restores it, and if it was unset
    /// (null), restoring removes it again.
    /// </summary>
    private readonly string? path = Environment.GetEnvironmentVariable("PATH");

    public ReportTests()
    {
        // The service opens the saved report with the desktop's opener; here that is a no-op script.
        var opener = Path.Combine(dir, "xdg-open");
        File.WriteAllText(opener, "#!/bin/sh\nexit 0\n");
        // The script needs its execute bit to run. Putting dir first on PATH makes it the xdg-open
        // found before any system one.
        File.SetUnixFileMode(opener, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("PATH", dir + Path.PathSeparator + path);
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("PATH", path);
        SqliteConnection.ClearAllPools();
        Directory.Delete(dir, true);
    }

    [AvaloniaFact]
    public async Task Fire_zones_report_to_xlsx_lists_the_fire_zones_of_each_panel()
    {
        var file = await MakeReport(EReportType.FireZonesReport, EReportOutputType.Xlsx);

        using var workbook = new XSSFWorkbook(file);
        // Collects the string value of every cell in every row of the first sheet; GetRow gives
        // null for rows never written, and those are skipped.
        var cells = Enumerable.Range(0, workbook.GetSheetAt(0).LastRowNum + 1)
            .Select(index => workbook.GetSheetAt(0).GetRow(index))
            .Where(row => row is not null)
            .SelectMany(row => row.Cells.Select(cell => cell.StringCellValue))
            .ToList();
        Assert.Contains("Fire zone 1", cells);
        Assert.Contains("Fire zone 2", cells);
        Assert.Contains("Smoke detector", cells);
        // Partition 3 is a Partition ray, not a Fire one, so the fire-zones report leaves it out.
        Assert.DoesNotContain("Partition 3", cells);
    }

    [AvaloniaFact]
    public async Task Protected_zones_report_to_pdf_lists_the_zones_with_their_devices()
    {
        var file = await MakeReport(EReportType.ProtectedZonesReport, EReportOutputType.Pdf);

        var text = PdfText(file);
        // Guarded zone is the Alarm group, whose in and out sides hold the detector and the siren.
        Assert.Contains("Guarded zone", text);
        Assert.Contains("Smoke detector", text);
        Assert.Contains("Siren", text);
    }

    private async Task<string> MakeReport(EReportType reportType, EReportOutputType outputType)
    {
        var svc = Path.Combine(dir, "project.svc");
        // The report's extension is the output type's name in lower case, e.g. Xlsx gives
        // report.xlsx.
        var file = Path.Combine(dir, "report." + outputType.ToString().ToLowerInvariant());
        // Seed migrates, fills and disposes its own context; the service then reads through a
        // second context on the same file.
        Seed(svc);
        using var db = Open(svc);
        var service = new CreateReportService(new RepositoryManager(db), new SaveTo(file), new NotificationService());

        // The report may take at most one minute; WaitAsync throws TimeoutException past that.
        await service.MakeReportZones(new Window(), reportType, outputType).WaitAsync(TimeSpan.FromMinutes(1));

        Assert.True(File.Exists(file));
        return file;
    }

    /// <summary>
    /// Each call makes a new context on the given file, loading related data with split queries.
    /// </summary>
    private static TallaRen.Vesta.Vesta.DB.Context.VestaDb Open(string svc) =>
        new(new DbContextOptionsBuilder<TallaRen.Vesta.Vesta.DB.Context.VestaDb>()
            .UseSqlite($"Data Source={svc}", o => o.UseQuerySplittingBehavior(QuerySplittingBehavior.SplitQuery)).Options);

    private static EDeviceType TypeOf(EDeviceMode mode) => DeviceInfoHelper.DeviceInfos.First(item => item.Value.Mode == mode).Key;

    /// <summary>A panel with two fire zones and a partition, and a guarded zone with an entry and an exit.</summary>
    private static void Seed(string svc)
    {
        using var db = Open(svc);
        // Migrate creates the schema in the new file before the repository manager touches it.
        db.Database.Migrate();
        var manager = new RepositoryManager(db);
        var panel = (Panel)DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Panel));
        panel.Name = "Panel";
        panel.TextForLoading = "Main panel";
        panel.Address = 1;
        panel.Setting = manager.GeneralSetting;
        var entry = DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Entry));
        var exit = DeviceTypeHelper.CreateDevice(TypeOf(EDeviceMode.Exit));
        foreach (var (device, address, name) in new[] { (entry, 1, "Smoke detector"), (exit, 2, "Siren") })
        {
            device.Address = address;
            device.Name = name;
            device.Parent = panel;
            device.ParentPanel = panel;
            panel.Children.Add(device);
            panel.ChildrenDevices.Add(device);
        }

        manager.AddNewDevices([panel]);
        panel.ChangeAddressString();
        manager.AddLogicalElements([new LogicalElement { Device = panel, Name = panel.Name }]);

        // Each ray gets address string 1.n, and each ray element holds its own element for the
        // same entry device, so the detector appears under every ray.
        foreach (var (address, name, type) in new[] { (1, "Fire zone 1", ERayType.Fire), (2, "Fire zone 2", ERayType.Fire), (3, "Partition 3", ERayType.Partition) })
        {
            var ray = new Ray { Name = name, Address = address, AddressString = $"1.{address}", ERayType = type, ParentPanel = panel };
            var rayElement = new LogicalElement { Ray = ray, Name = name };
            rayElement.Children.Add(new LogicalElement { Parent = rayElement, Device = entry, Name = entry.Name });
            panel.Rays.Add(ray);
            manager.AddRays([ray], [rayElement]);
        }

        var group = new Group { Name = "Guarded zone", Address = 1, AddressString = "1.1", Type = EZoneExitType.Alarm, ParentPanel = panel };
        var zone = new LogicalElement { Group = group, Name = group.Name };
        foreach (var device in new[] { entry, exit })
        {
            // The group element gets two side elements, "in" holding the entry and "out" holding
            // the exit.
            var side = new LogicalElement { Parent = zone, Name = device == entry ? "in" : "out" };
            side.Children.Add(new LogicalElement { Parent = side, Device = device, Name = device.Name });
            zone.Children.Add(side);
        }

        panel.Groups.Add(group);
        manager.AddGroups([group], [zone]);
        manager.Save();
    }

    /// <summary>
    /// The text a PDF written with PDFsharp shows: literal strings of its ANSI fonts, glyph strings of its
    /// Unicode fonts mapped back through their ToUnicode maps.
    /// </summary>
    private static string PdfText(string file)
    {
        var text = new StringBuilder();
        using var document = PdfReader.Open(file, PdfDocumentOpenMode.Import);
        foreach (var page in document.Pages)
        {
            var fonts = page.Resources.Elements.GetDictionary("/Font")!;
            // Maps each font resource name (the key without its leading slash) to a glyph-to-char
            // table from its ToUnicode CMap, or null if it has none. Only lines with three
            // four-digit hex groups are read, and each maps lo..hi onward from dst:
            // <0003><0005><0041> gives 3→A, 4→B, 5→C.
            var maps = fonts.Elements.Keys.ToDictionary(key => key[1..], key =>
            {
                var toUnicode = fonts.Elements.GetDictionary(key)!.Elements.GetDictionary("/ToUnicode");
                return toUnicode is null
                    ? null
                    : Regex.Matches(Encoding.ASCII.GetString(toUnicode.Stream.UnfilteredValue), "<([0-9A-F]{4})><([0-9A-F]{4})><([0-9A-F]{4})>")
                        .SelectMany(m => Enumerable.Range(0, Convert.ToInt32(m.Groups[2].Value, 16) - Convert.ToInt32(m.Groups[1].Value, 16) + 1)
                            .Select(i => (Glyph: Convert.ToInt32(m.Groups[1].Value, 16) + i, Char: (char)(Convert.ToInt32(m.Groups[3].Value, 16) + i))))
                        .ToDictionary(item => item.Glyph, item => item.Char);
            });
            Dictionary<int, char>? map = null;
            // All of the page's content streams are joined and decoded as Latin-1, which maps each
            // byte to one char, so hex and literal strings keep their bytes.
            var content = Encoding.Latin1.GetString(page.Contents.Elements.Items.OfType<PdfReference>()
                .SelectMany(reference => ((PdfDictionary)reference.Value).Stream.UnfilteredValue).ToArray());
            // Matches font switches (Tf), hex strings (<...> Tj) and literal strings ((...) Tj) in
            // stream order; a Tf sets the map for the hex strings after it.
            foreach (Match match in Regex.Matches(content, @"/(\w+) [\d.]+ Tf|<([0-9A-F]*)> Tj|\(((?:\\.|[^\\)])*)\) Tj"))
            {
                if (match.Groups[1].Success)
                {
                    map = maps[match.Groups[1].Value];
                }
                else if (match.Groups[2].Success)
                {
                    // A hex string is cut into four-digit glyph ids, each looked up in the current
                    // font's map.
                    text.AppendLine(string.Concat(match.Groups[2].Value.Chunk(4).Select(glyph => map![Convert.ToInt32(new string(glyph), 16)])));
                }
                else
                {
                    // Backslash escapes in a literal string are reduced to the escaped character,
                    // e.g. \( becomes (.
                    text.AppendLine(Regex.Replace(match.Groups[3].Value, @"\\(.)", "$1"));
                }
            }
        }

        return text.ToString();
    }

    /// <summary>The save picker answering with one path (Avalonia's storage file is a proxy: its interfaces are not for implementing).</summary>
    private sealed class SaveTo(string path) : IDialogService
    {
        /// <summary>
        /// Every save request is answered with the single path given at construction; the other
        /// dialogs throw NotSupportedException.
        /// </summary>
        public Task<IStorageFile?> SaveDialog(FilePickerSaveOptions filePickerSaveOptions, TopLevel window) =>
            Task.FromResult<IStorageFile?>(StorageFile.For(path));

        public Task<IReadOnlyList<IStorageFile>> OpenDialog(FilePickerOpenOptions options, TopLevel window) => throw new NotSupportedException();

        public Task<IReadOnlyList<IStorageFolder>> OpenFolderDialog(TopLevel window) => throw new NotSupportedException();

        public Task<IReadOnlyList<IStorageFile>> MultiOpenDialog(FilePickerOpenOptions options, TopLevel window) => throw new NotSupportedException();

        public Task<bool> ShowDialog(Window window, Window? owner = null) => throw new NotSupportedException();

        public Task<T> ShowDialogWithResult<T>(Window window, Window? owner = null) => throw new NotSupportedException();
    }

    /// <summary>
    /// DispatchProxy.Create needs a non-sealed class with a parameterless constructor, so the path
    /// cannot be passed in and is set after creation.
    /// </summary>
    public class StorageFile : DispatchProxy
    {
        private string path = string.Empty;

        public static IStorageFile For(string path)
        {
            // The proxy returned is cast back to StorageFile to store the path, since Create takes
            // no arguments.
            var file = DispatchProxy.Create<IStorageFile, StorageFile>();
            ((StorageFile)(object)file).path = path;
            return file;
        }

        /// <summary>
        /// Answers only Path (the file path as a Uri), Name, OpenWriteAsync (creating or truncating
        /// the file) and Dispose. Any other member throws with the method's name, so an unexpected
        /// call shows up as a failure.
        /// </summary>
        protected override object? Invoke(MethodInfo? method, object?[]? args) => method!.Name switch
        {
            "get_" + nameof(IStorageFile.Path) => new Uri(path),
            "get_" + nameof(IStorageFile.Name) => Path.GetFileName(path),
            nameof(IStorageFile.OpenWriteAsync) => Task.FromResult<Stream>(File.Create(path)),
            nameof(IDisposable.Dispose) => null,
            _ => throw new NotSupportedException(method.Name)
        };
    }
}
