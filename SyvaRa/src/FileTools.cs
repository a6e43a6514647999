/*
 * Wraps Avalonia's storage provider to show save and open dialogs from the desktop main window,
 * and turns the chosen file into a local path string. It also opens FileStreams on such paths.
 * Each extension string becomes one filter entry with the pattern "*." plus that string, and a
 * display label chosen by whether the string contains xlsx, docx or txt; the save dialog checks
 * only xlsx and docx. The dialog methods return null when there is no classic desktop lifetime or
 * main window, or when nothing is picked. OpenFileAsync chains the open dialog into
 * OpenFileStream.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Platform.Storage;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace SyvaRa
{
    public static class FileTools
    {
        /// <summary>
        /// These constants carry no leading dot and are matched with Contains, so any extension
        /// string that contains "xlsx" gets the Excel label.
        /// </summary>
        public const string EXTENSION_FILE_TXT = "txt";
        public const string EXTENSION_FILE_XML = "xml";
        public const string EXTENSION_FILE_WORD = "docx";
        public const string EXTENSION_FILE_EXCEL = "xlsx";

        #region WriteDataFileWithDialog

        /// <summary>
        /// Creates a missing directory and an empty file so the path can be opened afterwards, and
        /// leaves an existing file untouched. Close releases the handle from File.Create at once,
        /// so the new file is not held open.
        /// </summary>
        public static void CheckExistsFile(string pathFile)
        {
            string dirrectory = Path.GetDirectoryName(pathFile);
            if (!Directory.Exists(dirrectory))
                Directory.CreateDirectory(dirrectory);

            if (!File.Exists(pathFile))
                File.Create(pathFile).Close();
        }

        /// <summary>
        /// Метод вызывает стандартное диалоговое окно выбора файла для сохранения данных
        /// </summary>
        /// <param name="fileName">имя файла</param>
        /// <param name="extensionFile">массив с расширениями файла пример { ".xml",".txt",".*"}</param>
        /// <returns>путь выбранного пользователем файла</returns>
        public static async Task<string> ShowSaveDialogWindow(string fileName, params string[] extensionFile)
        {
            // A picker needs a TopLevel, which here comes only from a classic desktop lifetime's
            // main window; without one the method returns null and shows nothing.
            var desctopApps = Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
            var mainWindow = desctopApps?.MainWindow;
            TopLevel topLevel = null;
            if (mainWindow != null)
                topLevel = TopLevel.GetTopLevel(mainWindow);
            if (topLevel == null) return null;

            fileName = fileName.ToString();
            // Builds one filter entry per extension, in the given order. For example, ("xlsx",
            // "csv") gives "Таблица Excel (*.xlsx)" with pattern "*.xlsx", then "CSV - данные
            // (*.csv)" with pattern "*.csv".
            var fileTypes = new FilePickerFileType[extensionFile.Length];
            for (int i = 0; i < extensionFile.Length; i++)
            {
                string nameFile = "";
                if (extensionFile[i].Contains(EXTENSION_FILE_EXCEL))
                {
                    nameFile = "Таблица Excel (*.xlsx)";
                }
                else if (extensionFile[i].Contains(EXTENSION_FILE_WORD))
                {
                    nameFile = "Документ Word (*.docx)";
                }
                else
                    nameFile = extensionFile[i].ToUpper() + " - данные (*." + extensionFile[i] + ")";


                fileTypes[i] = new FilePickerFileType(nameFile)
                {
                    Patterns = new[] { "*." + extensionFile[i] }
                };
            }

            // The filters are offered as FileTypeChoices, and fileName is only suggested; the user
            // can type any name.
            var file = await topLevel.StorageProvider.SaveFilePickerAsync(new FilePickerSaveOptions()
            {
                Title = "Сохранить",
                FileTypeChoices = fileTypes,
                SuggestedFileName = fileName
            });

            // A null file means the dialog was dismissed without choosing a file.
            if (file == null)
                return null;

            // LocalPath turns the storage item's URI into a filesystem path string.
            return file.Path.LocalPath;
        }

        /// <summary>
        /// Opens the open dialog with an empty file name and a copy of the extensions. A null path
        /// stops the method before any stream is opened, so a null result can mean either no
        /// selection or a failed open.
        /// </summary>
        public static async Task<FileStream> OpenFileAsync(FileMode fileMode, string fileName, params string[] extensionFile)
        {
            var file = await ShowOpenFileDialogWindow("", extensionFile.ToArray());
            if (file == null)
                return null;
            return OpenFileStream(file, fileMode);
        }

        /// <summary>
        /// Метод открывает файл и возвращает его 
        /// </summary>
        public static FileStream OpenFileStream(string path, FileMode fileMode)
        {
            // Only the creating modes build the parent directory; with Open or Append, a missing
            // directory ends up in the catch below and yields null.
            if (fileMode == FileMode.Create || fileMode == FileMode.CreateNew)
            {
                string dirrectory = Path.GetDirectoryName(path);
                // GetDirectoryName returns null for a root path, and in that case no stream is
                // attempted.
                if (dirrectory == null) return null;
                if (!Directory.Exists(dirrectory))
                    Directory.CreateDirectory(dirrectory);
            }
            FileStream fs = null;
            try
            {

                // Any exception leaves fs null, so callers must treat null as failure. The user
                // sees a message only when the exception text contains "The process cannot
                // access"; every other failure returns null without telling the user.
                fs = new FileStream(path, fileMode);
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains("The process cannot access"))
                    BaseMessages.ShowErrorFileFileNotAvailable(Path.GetFileName(path));
            }
            return fs;
        }

        /// <summary>
        /// The public overload always allows multiple selection.
        /// </summary>
        public static Task<string[]> ShowOpenFilesDialogWindow(params string[] extensionFile) => ShowOpenFilesDialogWindow(true, extensionFile);

        /// <summary>
        /// Метод вызывает стандартное диалоговое окно выбора файлов для чтения данных с учетом заранее заданных расширений
        /// </summary>
        /// <param name="AllowMultiple">можно выбрать несколько файлов</param>
        /// <param name="extensionFile">массив с расширениями файла пример { ".xml",".txt",".*"}</param>
        /// <returns>возвращает массив путей с выбранными файлами</returns>
		private static async Task<string[]> ShowOpenFilesDialogWindow(bool AllowMultiple, params string[] extensionFile)
        {
            // Finds the TopLevel the same way as the save dialog and returns null when there is no
            // desktop main window.
            var desctopApps = Avalonia.Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
            var mainWindow = desctopApps?.MainWindow;
            TopLevel topLevel = null;
            if (mainWindow != null)
                topLevel = TopLevel.GetTopLevel(mainWindow);
            if (topLevel == null) return null;
            var fileTypes = new FilePickerFileType[extensionFile.Length];
            for (int i = 0; i < extensionFile.Length; i++)
            {
                string nameFile = "";
                // The "*" entry is labelled "Все файлы" and gets the pattern "*.*"; every other
                // entry is labelled by GetNameExtension.
                if (extensionFile[i] == "*")
                {
                    nameFile = "Все файлы";
                }
                else
                {
                   nameFile = GetNameExtension(extensionFile[i]);
                }

                fileTypes[i] = new FilePickerFileType(nameFile)
                {
                    Patterns = new[] { "*." + extensionFile[i] }
                };
            }

            var file = await topLevel.StorageProvider.OpenFilePickerAsync(new FilePickerOpenOptions()
            {
                Title = "Открыть",
                FileTypeFilter = fileTypes,
                AllowMultiple = AllowMultiple
            });


            // Both a null result and an empty list become null, so callers never receive an empty
            // array.
            if (file == null || file.Count == 0) return null;

            // Copies the local paths in the order the picker returned them.
            string[] paths = new string[file.Count];
            for (int i = 0; i < file.Count; i++)
            {
                paths[i] = file[i].Path.LocalPath;
            }

            return paths;
        }

        /// <summary>
        /// Checks xlsx, then docx, then txt, by substring, and the first match wins. Anything else
        /// gets an upper-cased generic label, for example "csv" gives "CSV - данные (*.csv)".
        /// </summary>
        static string GetNameExtension(string extension)
        {
			if (extension.Contains(EXTENSION_FILE_EXCEL))
			{
				return "Таблица Excel (*.xlsx)";
			}
			else if (extension.Contains(EXTENSION_FILE_WORD))
			{
				return "Документ Word (*.docx)";
			}
			else if (extension.Contains(EXTENSION_FILE_TXT))
			{
				return "Текстовый файл (*.txt)";
			}
			else
				return extension.ToUpper() + " - данные (*." + extension + ")";
		}

        /// <summary>
        /// Runs the multi-selection dialog and returns only the first chosen path, or null when
        /// nothing was chosen.
        /// </summary>
        public static async Task<string> ShowOpenFileDialogWindow(string fileName, params string[] extensionFile)
        {
           string[] paths = await ShowOpenFilesDialogWindow(true ,extensionFile);
            if (paths == null || paths.Length == 0) 
                return null;
            return paths[0];
        }

        #endregion
    }
}
