/*
 * A user control that keeps an observable list of frequency values, starts it with two sample
 * entries, and saves it to or loads it from an XML file chosen through the desktop main window's
 * storage provider. The btnSave and btnOpen clicks run SaveAsync and LoadAsync. These show a
 * picker filtered by FileTypeXML and FileExtensionXML and pass the chosen local path to SaveAsXml
 * or LoadAsXml. Both directions go through a DataSet. Saving writes one table with a single Freq
 * column, and loading reads the first column of the first table.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Media;
using Avalonia.Platform.Storage;


namespace SOLBELIA
{
    public partial class SelectionListFrequenciesView : UserControl
    {
        /// <summary>
        /// Avalonia keeps a single default instance, so a view that does not set this property
        /// gives itself its own collection in the constructor.
        /// </summary>
        public static readonly StyledProperty<ObservableCollection<double>> ListFrequenciesLFProperty =
            AvaloniaProperty.Register<SelectionListFrequenciesView, ObservableCollection<double>>
                (nameof(ListFrequenciesLF), defaultValue: new ObservableCollection<double>());
        public ObservableCollection<double> ListFrequenciesLF
        {
            get => GetValue(ListFrequenciesLFProperty);
            set => SetValue(ListFrequenciesLFProperty, value);
        }

        /// <summary>
        /// Label for the picker filter, joined directly to the extension, so the defaults give the
        /// label followed by "(*.lf)" with no space between them.
        /// </summary>
        public static readonly StyledProperty<string> FileTypeXMLProperty =
             AvaloniaProperty.Register<SelectionListFrequenciesView, string>
                (nameof(FileTypeXML), "Список частот");
        public string FileTypeXML
        {
            get => GetValue(FileTypeXMLProperty);
            set => SetValue(FileTypeXMLProperty, value);
        }

        /// <summary>
        /// Extension without the dot. It builds the "*.lf" pattern and is the text that chosen file
        /// names are checked against.
        /// </summary>
        public static readonly StyledProperty<string> FileExtensionXMLProperty =
     AvaloniaProperty.Register<SelectionListFrequenciesView, string>
        (nameof(FileExtensionXML), "lf");
        public string FileExtensionXML
        {
            get => GetValue(FileExtensionXMLProperty);
            set => SetValue(FileExtensionXMLProperty, value);
        }
        public SelectionListFrequenciesView()
        {
            InitializeComponent();
            // SetCurrentValue replaces the shared default instance, so the Add calls below cannot
            // change the list of every other view that also uses the default.
            if (!IsSet(ListFrequenciesLFProperty))
                SetCurrentValue(ListFrequenciesLFProperty, new ObservableCollection<double>());
            // Every new view starts with these two entries. A successful LoadAsXml clears them.
            this.ListFrequenciesLF.Add(100);
            this.ListFrequenciesLF.Add(200);

            btnSave.Click += async (s, a) =>
            {
                await SaveAsync();
            };
            btnOpen.Click += async (s, a) =>
            {
                await LoadAsync();
            };

        }

        public async Task LoadAsync()
        {
            // Only a classic desktop lifetime provides a MainWindow. In any other lifetime no
            // picker is shown and the method returns without doing anything.
            var window = (Application.Current?.ApplicationLifetime
               as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime)?.MainWindow;

            TopLevel? topLevel = null;
            if (window != null)
                topLevel = TopLevel.GetTopLevel(window);

            if (topLevel is not null)
            {
                var sp = topLevel.StorageProvider;
                var files = await sp.OpenFilePickerAsync(new FilePickerOpenOptions
                {
                    Title = "Открыть",
                    FileTypeFilter = new[]
                    {
            new FilePickerFileType(FileTypeXML + "(*." + FileExtensionXML + ")")    { Patterns = new[] { "*." + FileExtensionXML } },
            new FilePickerFileType("Все файлы (*.*)") { Patterns = new[] { "*.*" } },
        }
                });

                // Получаем результат
                if (files != null && files.Count > 0)
                {
                    // Only the first picked file is used.
                    var f = files[0];
            

            // Contains matches the extension anywhere in the name. A file picked under the
            // all-files filter is loaded only if its name includes that text.
            if (f is not null && f.Name.Contains(FileExtensionXML))
            {
                LoadAsXml(f.Path.LocalPath);
            }
        }}}
        /// <summary>
        /// Returns false and leaves the list untouched when ReadXml throws or yields no tables.
        /// Otherwise it clears the list and adds each row's first cell that parses as a double.
        /// Cells that don't parse are skipped, and true is returned even if none parsed.
        /// </summary>
        public bool LoadAsXml(string path)
        {
            DataSet dataSet = new DataSet();
            try
            {
                dataSet.ReadXml(path);

            }
            catch
            {
                return false;
            }
            // An XML document with only a root element, for example, produces zero tables.
            if (dataSet.Tables.Count == 0) return false;
            ListFrequenciesLF.Clear();
            foreach (DataRow row in dataSet.Tables[0].Rows)
            {
                var el = row.ItemArray[0];
                if (el is not null)
                {
                    if (el.ToString() is not null)
                    {
                        // TryParse uses the current culture, which decides the decimal separator
                        // that is accepted.
                        if (double.TryParse(el.ToString(), out double val))
                        {
                            ListFrequenciesLF.Add(val);
                        }
                    }
                }
            }
            return true;
        }


        public async Task SaveAsync()
        {
            var window = (Application.Current?.ApplicationLifetime
               as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime)?.MainWindow;

            TopLevel? topLevel = null;
            if (window != null)
                topLevel = TopLevel.GetTopLevel(window);

            if (topLevel is not null)
            {
                var sp = topLevel.StorageProvider;
                var file = await sp.SaveFilePickerAsync(new FilePickerSaveOptions
                {
                    Title = "Сохранить",
                    FileTypeChoices = new List<FilePickerFileType>
        {
            new FilePickerFileType (FileTypeXML + "(*." + FileExtensionXML + ")") { Patterns = new [] { "*." + FileExtensionXML } }
        }
                });
                // This is the same substring check as in LoadAsync. A name without the extension
                // text is not saved.
                if (file is not null && file.Name.Contains(FileExtensionXML))
                {
                    SaveAsXml(file.Path.LocalPath);
                }

            }


        }
        /// <summary>
        /// FileMode.Create creates the file or truncates an existing one. Exceptions from opening
        /// or writing the file are not caught here. The list 100, 200 is written as an LF root
        /// element holding two LowFreq elements, each with a Freq child.
        /// </summary>
        public void SaveAsXml(string path)
        {
            using (var fs = new FileStream(path, FileMode.Create))
            {
                DataSet dataSet = new DataSet();
                DataTable table = new DataTable();
                dataSet.DataSetName = "LF";
                dataSet.Tables.Add(table);
                table.TableName = "LowFreq";
                // The column has no explicit type, so it is a string column and each double is
                // stored as text. LoadAsXml parses that text back.
                table.Columns.Add("Freq");
                foreach (var item in ListFrequenciesLF)
                {
                    table.Rows.Add(item);
                }
                dataSet.WriteXml(fs);
            }
        }
    }
}
