/*
 * Holds the application's saved settings: recently opened configurations, the database type and
 * connection string, the theme and a logging flag. Static helpers read the SQLite "Data Source"
 * value out of a connection string. The file also declares a section-access enum with localized
 * display names and interfaces for tree-view and nav-bar controls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using TallaRen.Vesta.Common.Settings;

namespace TallaRen.Vesta.Common.Settings {
    public sealed class Configuration {
        public string Name { get; set; }
        
        public string FolderPath { get; set; }
        
        public string FullPath { get; set; }
        
        public DateTime LastOpen { get; set; }

        /// <summary>
        /// Excluded from JSON, so only LastOpen is stored; the text uses a two-digit year and
        /// 24-hour time.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore] public string LastOpenString => LastOpen.ToString("dd.MM.yy HH:mm:ss");
    }

    public sealed class Option {
        public Database Database { get; set; }
        public string LastUpdateVersion { get; set; }
        public string Theme { get; set; }
        /// <summary>
        /// A new Option starts with an empty list rather than null.
        /// </summary>
        public List<Configuration> Configurations { get; set; } = new List<Configuration>();
        public bool LogAnalogValue { get; set; }

        public static string GetConnectionStrings(Database database) {
            // The type match is exact and case-sensitive; any other type yields an empty string.
            return database.Type == "SQLite" ? GetSqLiteConnection(database.ConnectionStrings) : string.Empty;
        }


        public static string GetDbName(Database database) {
            // Takes the last backslash-separated segment, so "Data Source=C:\db\app.db" gives
            // "app.db"; a path with forward slashes comes back whole.
            return database.Type == "SQLite" ? GetSqLiteConnection(database.ConnectionStrings).Split("\\").Last() : string.Empty;
        }

        private static string GetSqLiteConnection(string connectionStrings) {
            // Each match is one key=value pair. Keys keep any surrounding spaces, so " Data
            // Source" after a "; " does not match. A key that appears twice makes SingleOrDefault
            // throw.
            var reg = new System.Text.RegularExpressions.Regex(@"([^=]*)=([^;]*)[;]?");
            return reg.Matches(connectionStrings).SingleOrDefault(item => string.Equals(item.Groups[1].Value, "Data Source", StringComparison.Ordinal))?.Groups[2].Value ??
                   string.Empty;
        }
    }

    public sealed class Database {
        public string Type { get; set; }
        public string ConnectionStrings { get; set; }
    }
}

namespace TallaRen.Vesta.Common.Enums {
    /// <summary>
    /// Display names are resource keys resolved through ResManager.
    /// </summary>
    public enum ESectionAccess {
        [Display(Name = "AlwaysSectionAccess", ResourceType = typeof(ResManager))]
        Always = 0,
        [Display(Name = "NeedKeySectionAccess", ResourceType = typeof(ResManager))]
        NeedKey = 1,
        [Display(Name = "BlockedSectionAccess", ResourceType = typeof(ResManager))]
        Blocked = 2,
    }
}

namespace TallaRen.Vesta.Common.Interfaces {
    public interface ISvgImageSourse {
        string SvgSourse { get; }
    }

    public interface ICanLightElement {
        bool CanLightElement { get; }
    }
}

namespace TallaRen.Vesta.Common.Interfaces.View {
    public interface IElementNavBarUserControl {
        object EditControl { get; }
        void Refresh();
    }

    public interface ITreeViewService {
        void ShowSearchPanel(bool moveFocusInSearchPanel = false);
        void HideSearchPanel();
        void SwitchSearchPanelState(bool moveFocusInSearchPanel = false);
        void ExpandAllNodes();
        void CollapseAllNodes();
        void ClearFocus();
        void UpdateData(Action action);
    }
}
