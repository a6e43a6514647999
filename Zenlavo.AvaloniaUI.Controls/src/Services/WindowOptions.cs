/*
 * Plain option holders for open and save file dialogs, with no logic of their own; unset
 * properties stay null, and ShowOverwritePrompt stays false.
 */
using Avalonia.Platform.Storage;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.Services
{
    public class OpenFileDialogOptions
    {
        public string Title { get; set; }

        public bool? AllowMultiple { get; set; }

        public string DefaultFolder { get; set; }

        public string Filter { get; set; }
    }

    public class SaveFileDialogOptions
    {
        public string Title { get; set; }
        public string Filter { get; set; }
        public IReadOnlyList<FilePickerFileType> FilterFileTypes { get; set; }
        public string DefaultFolder { get; set; }
        /// <summary>
        /// Sits beside DefaultFolder as a nullable folder from Avalonia's storage API, as
        /// FilterFileTypes sits beside the Filter string.
        /// </summary>
        public WellKnownFolder? DefaultWellKnownFolder { get; set; }
        public string DefaultExtension { get; set; }
        public string InitialFileName { get; set; }
        public bool ShowOverwritePrompt { get; set; }
    }

}
