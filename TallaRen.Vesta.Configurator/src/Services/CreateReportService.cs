/*
 * Builds DevExpress reports from the project's panel or Modbus data and saves them to a file the
 * user picks. The public entry points serialize their data to JSON first. MakeReport then asks for
 * a save location, loads the matching .repx layout from the application assets, binds the JSON as
 * the data source and exports PDF or XLSX into memory. SaveReportToFile writes those bytes to the
 * file and opens it through the shell. An information notification is shown while the report is
 * built and is replaced by a success notification when saving returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.Models.Enum;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using TallaRen.Vesta.Vesta.DB;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using Avalonia.Controls;
using Avalonia.Platform;
using Avalonia.Platform.Storage;
using DevExpress.DataAccess.Json;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI; 
using Zenlavo.AvaloniaUI.Controls;
using Newtonsoft.Json;

namespace TallaRen.Vesta.Configurator.Services;

/// <inheritdoc />
public sealed class CreateReportService(
    IRepositoryManager repositoryManager,
    IDialogService dialogService,
    INotificationService notificationService) : ICreateReportService
{
    /// <summary>
    /// These avares URIs are opened with AssetLoader, so each must point to an asset packaged with
    /// the application.
    /// </summary>
    private const string FireZonesReportPath = "avares://Configurator/Assets/Reports/FireZonesReport.repx";
    private const string ProtectedZonesReportPath = "avares://Configurator/Assets/Reports/ProtectedZonesReport.repx";
    private const string ICReportPath = "avares://Configurator/Assets/Reports/ICReport.repx";

    /// <summary>
    ///     Возвращает отчёт для конкретного типа отчёта.
    /// </summary>
    /// <param name="reportType">Типа отчёта для генерации.</param>
    /// <param name="data">Данные для заполнения отчёта.</param>
    /// <returns>Готовый к использованию отчёт.</returns>
    private static XtraReport GetReport(EReportType reportType, string data)
    {
        var report = new XtraReport();

        // Each report type maps to one layout, and any other enum value throws before an asset is
        // opened.
        var path = reportType switch
        {
            EReportType.FireZonesReport => FireZonesReportPath,
            EReportType.ProtectedZonesReport => ProtectedZonesReportPath,
            EReportType.ICReport => ICReportPath,
            _ => throw new NotImplementedException($"Нет такого типа отчёта!")
        };

        // Field bindings in the loaded layout refer to JSON members, so they must match the
        // property names produced when the report data was serialized.
        var layoutStream = AssetLoader.Open(new Uri(path));
        report.LoadLayoutFromXml(layoutStream, true);

        // Fill parses the JSON string before the source is assigned, so malformed data fails here
        // while the report is being built.
        var jsonSource = new JsonDataSource { JsonSource = new CustomJsonSource(data) };
        jsonSource.Fill();

        report.DataSource = jsonSource;

        return report;
    }

    /// <summary>
    ///     Возвращает файл данных формата Json для отчётов на основе зон.
    /// </summary>
    /// <param name="reportType">Тип отчёта.</param>
    /// <returns>Данные отчёта.</returns>
    /// <exception cref="ArgumentOutOfRangeException">В случае если переданный тип отчёта не подходит.</exception>
    private string GetZonesReportData(EReportType reportType)
    {
        // OrderBy is deferred, so the repository is read only when JsonConvert enumerates the
        // Select below, and report rows come out in ascending panel address order.
        var panels = repositoryManager.Panels
            .OrderBy(panel => panel.Address);

        // Only the two zone report types have zone data here. ICReport and unknown values throw,
        // because IC data is built per Modbus element in GetModbusReportData.
        return reportType switch
        {
            EReportType.FireZonesReport => JsonConvert.SerializeObject(
                panels.Select(item => new FireZonePanelReport(item)),
                Formatting.Indented),
            EReportType.ProtectedZonesReport => JsonConvert.SerializeObject(
                panels.Select(item => new ProtectedZonePanelReport(item)),
                Formatting.Indented),
            EReportType.ICReport => throw new ArgumentOutOfRangeException(nameof(reportType), reportType, null),
            _ => throw new ArgumentOutOfRangeException(nameof(reportType), reportType, null)
        };
    }

    /// <summary>
    ///     Возвращает файл данных формата Json для отчётов на основе IC модулей.
    /// </summary>
    /// <param name="modbusElement">Элемент для которого требуется сформировать данные.</param>
    /// <returns>Файлу данных формата Json для отчётов на основе Modbus.</returns>
    private static string GetModbusReportData(Modbus modbusElement)
    {
        // Serializes one object rather than a collection, so the IC layout receives a single root
        // object.
        return JsonConvert.SerializeObject(new ICDeviceReport(modbusElement), Formatting.Indented);
    }

    /// <inheritdoc />
    public Task MakeReportZones(TopLevel window, EReportType reportType, EReportOutputType reportOutputType)
    {
        // The data argument is evaluated before MakeReport runs. An unsupported report type
        // therefore throws here before any save dialog appears, and the panels are read even if
        // the user then cancels.
        return MakeReport(window, reportType, reportOutputType, GetZonesReportData(reportType));
    }

    /// <inheritdoc />
    public Task MakeReportModbus(TopLevel window, EReportOutputType reportOutputType, Modbus modbusElement)
    {
        return MakeReport(window, EReportType.ICReport, reportOutputType, GetModbusReportData(modbusElement));
    }

    /// <summary>
    ///     Создаёт отчёт.
    /// </summary>
    /// <param name="window">Окно вызывающее создание отчёта.</param>
    /// <param name="reportType">Тип отчёта, которые требуется создать.</param>
    /// <param name="reportOutputType">Формат выходных данных.</param>
    /// <param name="reportData">Данные отчёта.</param>
    /// <exception cref="ArgumentOutOfRangeException">Неизвестный тип выходного документа.</exception>
    private async Task MakeReport(TopLevel window, EReportType reportType, EReportOutputType reportOutputType,
        string reportData)
    {
        FilePickerSaveOptions options;

        // This first switch only chooses the dialog title and file filter, so an unsupported
        // output type throws before the dialog opens.
        switch (reportOutputType)
        {
            case EReportOutputType.Pdf:
                options = new FilePickerSaveOptions()
                {
                    Title = "Save a PDF",
                    FileTypeChoices =
                    [
                        new FilePickerFileType("PDF files(*.pdf)")
                        {
                            Patterns = ["*.pdf"]
                        }
                    ]
                };
                break;
            case EReportOutputType.Xlsx:
                options = new FilePickerSaveOptions()
                {
                    Title = "Save a XLSX",
                    FileTypeChoices =
                    [
                        new FilePickerFileType("XLSX files(*.xlsx)")
                        {
                            Patterns = ["*.xlsx"]
                        }
                    ]
                };
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(reportOutputType), reportOutputType,
                    ResManager.WrongOutputFileTypeError);
        }

        var file = await dialogService.SaveDialog(options, window);

        // A null result means no file was chosen, and the method returns without building a report
        // or showing any notification.
        if (file == null)
        {
            return;
        }

        // The notification is kept in a variable so that this same instance can be hidden once the
        // file has been written.
        var reportCreationNotification = notificationService.CreateNotification(
            ResManager.ReportCreationTitle,
            ResManager.CreatingReport,
            Avalonia.Controls.Notifications.NotificationType.Information,
            0);
        notificationService.Show(reportCreationNotification);

        using var ms = new MemoryStream();

        var report = GetReport(reportType, reportData);

        // The output type is checked again to pick the export format, and the export goes into the
        // memory stream rather than straight to the file.
        switch (reportOutputType)
        {
            case EReportOutputType.Pdf:
                await report.ExportToPdfAsync(ms);
                break;
            case EReportOutputType.Xlsx:
                await report.ExportToXlsxAsync(ms);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(reportOutputType), reportOutputType,
                    ResManager.WrongOutputFileTypeError);
        }

        // Write and launch errors are caught inside SaveReportToFile and do not reach this method.
        await SaveReportToFile(ms, file);
        notificationService.Hide(reportCreationNotification);
        notificationService.Show(notificationService.CreateNotification(ResManager.ReportCreationTitle,
            ResManager.ReportCreationComplete, Avalonia.Controls.Notifications.NotificationType.Success, 10));
    }

    /// <summary>
    ///     Сохраняет отчёт в файл.
    /// </summary>
    /// <param name="ms">Данные отчёта.</param>
    /// <param name="file">Файл, куда требуется сохранить.</param>
    private static async Task SaveReportToFile(MemoryStream ms, IStorageFile file)
    {
        ms.Position = 0;

        try
        {
            // The stream is disposed at the end of the try block, which comes after the file has
            // been launched.
            await using var stream = await file.OpenWriteAsync();
            await stream.WriteAsync(ms.ToArray());

            // UseShellExecute lets the operating system open the saved file with its associated
            // application, for example a PDF viewer for a .pdf file.
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
            {
                FileName = file.Path.LocalPath,
                UseShellExecute = true
            });
        }
        catch (IOException e)
        {
            // An IOException is logged and shown with the file-in-use message. Every other
            // exception, including a failure to launch the file, gets the generic error message.
            App.Logger.Error(e, e.Message);
            await MxMessageBox.ShowAsync(null, ResManager.ReportFileIsAlreadyInUseError, ResManager.ErrorMessageBoxTitle);
        }
        catch (Exception e)
        {
            App.Logger.Error(e, e.Message);
            await MxMessageBox.ShowAsync(null, ResManager.ReportFileUnknownError, ResManager.ErrorMessageBoxTitle);
        }
    }
}
