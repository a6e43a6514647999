/*
 * Checks an update feed and offers the user a newer configurator version. It loads the feed XML,
 * reads each entry's link and latest version, and sorts the versions into four product slots by
 * matching patterns in the link. Only the configurator entry sets the version that is compared and
 * the link that is opened. The dialog shows all four slots; Abort opens the download link and
 * Cancel records the version as dismissed in appsettings.json. Any failure ends the check
 * silently.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Settings;
using TallaRen.Vesta.Configurator.Views.Windows;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls;
using Newtonsoft.Json;

namespace TallaRen.Vesta.Configurator.Services;

internal static class CheckVersion
{
    public static async Task CheckUpdates(Option option, Window parent)
    {
        try
        {
            var doc = new XmlDocument();
            doc.Load(ResManager.VersionUpdateLink);
            var nodes = doc.SelectNodes("/updatesInfo/updates");
            if (nodes is null) return;

            var executingAssemblyVersion = Assembly.GetExecutingAssembly().GetName().Version!;

            (string PanelConfigurator, string D64Configurator, string SFPOIC, string FP01) updates = default;
            // If the feed has no configurator entry, this stays version 0.0, which is lower than
            // any real assembly version, so the check stops before the dialog.
            var loadedVersion = new Version();
            string nodeLink = string.Empty;
            foreach (XmlNode node in nodes)
            {
                if (node is null) return;
                // A missing link or lastVersion child throws, and the outer catch then ends the
                // whole check without a dialog.
                var link = node.SelectSingleNode("link")?.InnerText ?? throw new ArgumentNullException();
                var version = node.SelectSingleNode("lastVersion")?.InnerText ?? throw new ArgumentNullException();
                if (Regex.IsMatch(link, @"SF_Configurator_Vesta"))
                {
                    updates.PanelConfigurator = version;
                    loadedVersion = new Version(version);
                    nodeLink = link;
                }
                else if (Regex.IsMatch(link, @"D-64"))
                    updates.D64Configurator = version;
                else if (Regex.IsMatch(link, @"SF_PO_IC/Прошивка IC"))
                    updates.SFPOIC = version;
                else if (Regex.IsMatch(link, @"FP-01 \(архитектура Кольцо\)"))
                    updates.FP01 = version;
            }
            
            if (loadedVersion.CompareTo(executingAssemblyVersion) < 1) return;
            // A version the user dismissed earlier is not offered again; it was saved with
            // ToString, so it parses back to an equal Version.
            if (!string.IsNullOrEmpty(option.LastUpdateVersion) &&
                loadedVersion.CompareTo(new Version(option.LastUpdateVersion)) == 0) return;
            

            var messageBox = new NewVersionMessage(updates);
            messageBox.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var result = await messageBox.ShowDialog<MessageBoxResult>(parent);
            
            if (result is MessageBoxResult.Abort)
            {
                OpenUrl(nodeLink);
                return;
            }
            // Only Cancel stores the dismissal; closing the dialog any other way leaves it to be
            // offered at the next check.
            if (result is not MessageBoxResult.Cancel) return;
            
            option.LastUpdateVersion = loadedVersion.ToString();

            var json = JsonConvert.SerializeObject(option, Newtonsoft.Json.Formatting.Indented);

            await File.WriteAllTextAsync(Path.Combine(AppContext.BaseDirectory, "appsettings.json"), json);

        }
        catch { /* ignored */ }
    }
    
    
    /// <summary>
    /// UseShellExecute hands the link to the operating system, so its default handler opens it
    /// rather than it being run as a program.
    /// </summary>
    private static void OpenUrl(string url)
    {
        var psi = new ProcessStartInfo
        {
            FileName = url,
            UseShellExecute = true
        };
        new Process { StartInfo = psi }.Start();
    }
}
