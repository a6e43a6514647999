/*
 * A view model for an editable table whose data lives in a DataTable, described by column view
 * models and controlled by a row of toolbar buttons. The AddButtonOpen, AddButtonSave and
 * AddButtonClear helpers create buttons whose delegates call LoadAsync, SaveAsync and ClearRows.
 * LoadAsync and SaveAsync show Avalonia file pickers built from the registered ExtensionFile
 * formats, then pass the chosen path to the delegate of the first format whose extension the path
 * contains; saving always offers .xlsx, which NPOI writes. In edit mode, IsAvailableEdit gates
 * IsEnabledEdit, the edit toggle button mirrors it, and each value written to NewValueAddRow
 * becomes a new row in EditColumn.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.ComponentModel;
using Zenlavo.AvaloniaUI.Icons;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;

namespace SyvaRa;

public partial class TableViewModel : ObservableObject
{
    /// <summary>
    /// Name becomes DataTable.TableName when saving, and the Excel sheet name when it is not empty.
    /// </summary>
    [ObservableProperty]
    private string name = "";

    [ObservableProperty]
    private bool isReadOnly = true;

    /// <summary>
    /// When true, LoadAsXml skips file columns whose names are not already in DataTable. When
    /// false, it creates a column for each of them with the next random colour.
    /// </summary>
    [ObservableProperty]
    private bool loadOnlyExistingColumns = true;


    /// <summary>
    /// Rows is read through the current DataTable each time, so after ClearAll replaces the table
    /// it refers to the new one.
    /// </summary>
    public DataRowCollection Rows => DataTable.Rows;

    [ObservableProperty]
    private ObservableCollection<ColumnTableViewModel> columns = new();

    [ObservableProperty]
    private DataTable dataTable = new();

    [ObservableProperty]
    private ObservableCollection<ButtonTableViewModel> buttons = new();

    /// <summary>
    /// The named buttons stay null until their AddButton helper runs, and those helpers check for
    /// null so that repeated calls never add a second button.
    /// </summary>
    [ObservableProperty]
    private ButtonTableViewModel buttonSave;

    [ObservableProperty]
    private ButtonTableViewModel buttonClear;

    [ObservableProperty]
    private ButtonTableViewModel buttonOpen;

    [ObservableProperty]
    private ButtonTableViewModel buttonEdit;

    /// <summary>
    /// IsHaveData is set by every SetValueCell overload and cleared by ClearRows and ClearAll.
    /// </summary>
    [ObservableProperty]
    private bool isHaveData = false;

    [ObservableProperty]
    private List<CustomFilterViewModel> filters = new(); // пользовательские фильтры

    [ObservableProperty]
    private List<CustomCellClick> customCellClicks = new();

    [ObservableProperty]
    private bool isAutoUpdate = true;
    [ObservableProperty]
    private int groupCount = 0;

    [ObservableProperty]
    private List<ExtensionFile> extensionsLoadXML = new();
    [ObservableProperty]
    private List<ExtensionFile> extensionsSaveXML = new();

    [ObservableProperty]
    private bool isAvailableEdit = false;

    [ObservableProperty]
    private bool isEnabledEdit = false;

    /// <summary>
    /// Withdrawing availability also switches editing off, which unchecks the edit button through
    /// OnIsEnabledEditChanged.
    /// </summary>
    partial void OnIsAvailableEditChanged(bool value)
    {
        if (!value)
            IsEnabledEdit = false;
    }

    /// <summary>
    /// The button's command copies IsChecked back into IsEnabledEdit, so state set from code and
    /// clicks on the button stay in step in both directions.
    /// </summary>
    partial void OnIsEnabledEditChanged(bool oldValue, bool newValue)
    {
        if (ButtonEdit != null && oldValue != newValue)
            ButtonEdit.IsChecked = newValue;
    }

    /// <summary>
    /// This works as an input slot: a value written here is used to add a row and is then reset to
    /// null.
    /// </summary>
    [ObservableProperty]
    private double? newValueAddRow = null;

    [ObservableProperty]
    private ColumnTableViewModel editColumn;

    /// <summary>
    /// Transforms each entered value before it is stored; the default returns the value unchanged.
    /// </summary>
    [ObservableProperty]
    private Func<double, double> funcEditNewRow = value => value;

    /// <summary>
    /// Example: with 3 rows and the identity function, entering 5 gives countRow = 3, Rows.Add
    /// creates row index 3, and that row's EditColumn cell is set to "5". Null and NaN are ignored,
    /// and nothing happens unless editing is both available and enabled.
    /// </summary>
    async partial void OnNewValueAddRowChanged(double? oldValue, double? newValue)
    {
        if (IsAvailableEdit && IsEnabledEdit)
        {
            if (oldValue != newValue && newValue.HasValue && !double.IsNaN(newValue.Value) && EditColumn != null)
            {
                var countRow = Rows.Count;

                Rows.Add();
                SetValueCell(EditColumn, countRow, FuncEditNewRow.Invoke(newValue.Value).ToString());

                // The await yields once before the reset. Setting the property back to null
                // re-enters this handler, and the HasValue check ignores it there.
                await Task.Delay(1);
                NewValueAddRow = null;
            }
        }
    }

    /// <summary>
    /// Replaces the table and filter list made by the field initializers with new instances,
    /// through the generated property setters.
    /// </summary>
    public TableViewModel()
    {
        DataTable = new();
        Filters = new();
    }

    /// <summary> Добавление колонки </summary>
    public ColumnTableViewModel AddColumn(string name = "", string tag = "", Color? color = null, int index = -1)
    {
        // The column is built against the current DataTable. A negative index appends: with 2
        // columns, -1 becomes 2. An index past Count makes ObservableCollection.Insert throw.
        var q = new ColumnTableViewModel(DataTable, name, tag, color);
        if (index < 0)
            index = Columns.Count;
        Columns.Insert(index, q);
        return q;
    }

    /// <summary> Добавление кнопки сохранить </summary>
    public void AddButtonSave(Action command = null)
    {
        // The delegate waits for SaveAsync and runs command afterwards, whether or not the save
        // succeeded.
        if (ButtonSave == null)
            ButtonSave = AddButton("Сохранить", Basic.Save, async () =>
            {
                await SaveAsync();
                command?.Invoke();
            });
    }

    /// <summary> Добавление кнопки редактирования, при вызове, редактирование будет доступно </summary>
    public ButtonTableViewModel AddButtonEdit(int index = 0)
    {
        if (ButtonEdit == null)
        {
            IsAvailableEdit = true;

            // A placeholder action is passed here because the real command refers to ButtonEdit,
            // which is assigned only after AddButton returns.
            ButtonEdit = AddButton("Редактировать частоты", Basic.Doc_Edit, () => { }, isToggle: true, index: index);

            ButtonEdit.Command = () => IsEnabledEdit = ButtonEdit.IsChecked;
        }
        return ButtonEdit;
    }

    /// <summary>
    /// Holds the result of the last load started by the open button; a direct call to LoadAsync
    /// does not update it.
    /// </summary>
    public bool IsGotOpen { get; private set; } = false;

    /// <summary> Добавление кнопки открыть </summary>
    public void AddButtonOpen(Action command = null)
    {
        if (ButtonOpen == null)
            ButtonOpen = AddButton("Открыть", Basic.Folder_Open, async () =>
            {
                var isOpen = await LoadAsync();
                IsGotOpen = isOpen;
                command?.Invoke();
            });
    }

    /// <summary> Добавление кнопки очистить </summary>
    public void AddButtonClear(Action command = null)
    {
        if (ButtonClear == null)
            ButtonClear = AddButton("Очистить", Basic.Table_Clear, () =>
            {
                ClearRows();
                command?.Invoke();
            });
    }

    /// <summary> Добавление формата для функция открытия таблиц </summary>
    public ExtensionFile AddLoadXML(string fileExtensionXML, string fileTypeXML = null, Func<string, bool> load = null)
    {
        // The default label is built from the extension, e.g. "csv" gives "CSV -данные". When no
        // loader is given, LoadAsXml is used.
        if (fileTypeXML == null) fileTypeXML = fileExtensionXML.ToUpper() + " -данные";
        if (load == null) load = LoadAsXml;
        var file = new ExtensionFile(fileExtensionXML, fileTypeXML, load);
        ExtensionsLoadXML.Add(file);
        return file;
    }

    /// <summary>
    /// Unlike the synchronous overload, this one supplies no default loader.
    /// </summary>
    public ExtensionFile AddLoadXML(string fileExtensionXML, string fileTypeXML, Func<string, Task<bool>> load)
    {
        if (fileTypeXML == null) fileTypeXML = fileExtensionXML.ToUpper() + " -данные";
        var file = new ExtensionFile(fileExtensionXML, fileTypeXML, load);
        ExtensionsLoadXML.Add(file);
        return file;
    }

    /// <summary> Добавление формата для функция сохранения таблици </summary>
    public void AddSaveXML(string fileExtensionXML, string fileTypeXML = null, Func<string, bool> save = null)
    {
        if (fileTypeXML == null) fileTypeXML = fileExtensionXML.ToUpper() + " -данные";
        if (save == null) save = SaveAsXml;
        ExtensionsSaveXML.Add(new ExtensionFile(fileExtensionXML, fileTypeXML, save));
    }

    public void AddSaveAndLoadXML(string fileExtensionXML, string fileTypeXML = null)
    {
        // The cast picks the synchronous overload, so the null loader is replaced by LoadAsXml. A
        // bare null would match both AddLoadXML overloads and not compile.
        AddLoadXML(fileExtensionXML, fileTypeXML,(Func<string, bool>)null);
        AddSaveXML(fileExtensionXML, fileTypeXML, null);
    }

    /// <summary> Очистка загружаемых форматов таблиц </summary>
    public void ClearSaveAndLoadXML()
    {
        ExtensionsLoadXML.Clear();
        ExtensionsSaveXML.Clear();
    }

    /// <summary>  Полная очистка таблици </summary>
    public void ClearAll()
    {
        // Replaces the whole DataTable, whereas ClearRows keeps the current table and its columns.
        DataTable = new();
        Columns.Clear();
        IsHaveData = false;
    }

    /// <summary> Очистка таблици (только строки) </summary>
    public void ClearRows()
    {
        DataTable.Rows.Clear();
        IsHaveData = false;
    }

    /// <summary> Получение значения ячейки </summary>
    /// <param name="indexCol">индекс колонки</param>
    /// <param name="indexRow">индекс строка </param>
    /// <returns>возвращает значения ячейки таблици, либо null</returns>
    public static string GetValueCell(DataTable dataTable, int indexCol, int indexRow)
    {
        // Any out-of-range index is caught and gives null. A cell never assigned holds DBNull,
        // which converts to an empty string.
        try
        {
            return dataTable.Rows[indexRow].ItemArray[indexCol]?.ToString();
        }
        catch
        {
            return null;
        }
    }

    /// <inheritdoc cref="GetValueCell(int, int)"/>
    public string GetValueCell(int indexCol, int indexRow) => GetValueCell(DataTable, indexCol, indexRow);

    /// <inheritdoc cref="GetValueCell(int, int)"/>
    public string GetValueCell(ColumnTableViewModel col, int indexRow)
    {
        // Bounds are checked first, and a column view model not in Columns gives null. The cell is
        // addressed by the column's Index position.
        if (Columns.Contains(col) && DataTable.Rows != null && DataTable.Rows.Count > indexRow && DataTable.Rows[indexRow].ItemArray != null && DataTable.Rows[indexRow].ItemArray.Length > col.Index)
        {
            try
            {
                return DataTable.Rows[indexRow].ItemArray[col.Index]?.ToString();
            }
            catch
            {
                return null;
            }
        }
        else return null;
    }

    /// <inheritdoc cref="GetValueCell(int, int)"/>
    public static string GetValueCell(DataTable dataTable, string tag, int indexRow)
    {
        // The tag is looked up as a DataTable column name; -1 means no such column.
        var index = dataTable.Columns.IndexOf(tag);
        if (index < 0) return null;
        return GetValueCell(dataTable, index, indexRow);
    }

    /// <inheritdoc cref="GetValueCell(int, int)"/>
    public string GetValueCell(string tag, int indexRow)
    {
        var index = DataTable.Columns.IndexOf(tag);
        if (index < 0) return null;
        try
        {
            return GetValueCell(index, indexRow);
        }
        catch
        {
            return null;
        }
    }

    /// <summary> Установка значения в ячейку </summary>
    /// <param name="indexCol">индекс колонки</param>
    /// <param name="indexRow">индекс строка </param>
    /// <param name="value">устанавливаемое значение</param>
    public void SetValueCell(int indexCol, int indexRow, string value)
    {
        // The flag is raised before the write, so it becomes true even if an index is out of range
        // and SetField throws.
        IsHaveData = true;
        DataTable.Rows[indexRow].SetField(DataTable.Columns[indexCol], value);
    }

    /// <inheritdoc cref="SetValueCell(int, int, string)"/>
    public void SetValueCell(ColumnTableViewModel col, int indexRow, string value)
    {
        IsHaveData = true;
        DataTable.Rows[indexRow].SetField(DataTable.Columns[col.index], value);
    }

    /// <inheritdoc cref="SetValueCell(int, int, string)"/>
    public void SetValueCell(string tag, int indexRow, string value)
    {
        // The flag is raised even when the tag matches no column and nothing is written.
        IsHaveData = true;
        var index = DataTable.Columns.IndexOf(tag);
        if (index >= 0)
            SetValueCell(index, indexRow, value);
    }

    /// <summary> Добавление кнопки </summary>
    /// <param name="text">Текст на кнопке</param>
    /// <param name="iconSource">Значка кнопки</param>
    /// <param name="command">Делегат при нажатии на кнопку</param>
    /// <param name="isToggle">Логическая кнопка </param>
    /// <param name="index">порядок кнопки, 0 - первая слева </param>
    /// <returns>возвращает созданную кнопку </returns>
    public ButtonTableViewModel AddButton(string text, IImage iconSource = null, Action command = null, bool isToggle = false, int index = 0)
    {
        // Insert at index 0 by default puts the newest button first, so buttons added with default
        // indexes appear in the reverse of the order they were added.
        var button = new ButtonTableViewModel(text, iconSource, command, isToggle);
        Buttons.Insert(index, button);
        return button;
    }

    /// <summary> Открыть диалоговое окно, с возможность выбора таблици </summary>
    public async Task<bool> LoadAsync()
    {
        // A dialog is shown only under a classic desktop lifetime with a main window; otherwise
        // the method returns false.
        var window = (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;
        TopLevel topLevel = null;
        if (window != null)
            topLevel = TopLevel.GetTopLevel(window);

        if (topLevel != null)
        {
            // One picker filter per registered load format, each labelled with its name and
            // pattern.
            var type = new FilePickerFileType[ExtensionsLoadXML.Count];
            for (int i = 0; i < ExtensionsLoadXML.Count; i++)
                type[i] = new FilePickerFileType(ExtensionsLoadXML[i].NameType + "(*." + ExtensionsLoadXML[i].Extension + ")")
                { Patterns = new[] { "*." + ExtensionsLoadXML[i].Extension } };

            var storageProvider = topLevel.StorageProvider;
            var files = await storageProvider.OpenFilePickerAsync(new FilePickerOpenOptions
            {
                Title = "Открыть",
                FileTypeFilter = type
            });
            if (files != null && files.Count > 0)
            {
                var file = files[0];
                if (file != null)
                {
                    // The extension includes its dot. Formats match by substring in registration
                    // order, so the first format whose Extension occurs in it wins, e.g. ".xlsx"
                    // also contains "xls". A synchronous Func takes precedence over FuncAsync.
                    var ext = Path.GetExtension(file.Path.AbsolutePath);
                    foreach (var loadFunc in ExtensionsLoadXML)
                    {
                        if (ext.Contains(loadFunc.Extension))
                        {
                            if (loadFunc.Func != null)
                                return loadFunc.Func(file.Path.LocalPath);
                            else
                                return loadFunc.FuncAsync != null && await loadFunc.FuncAsync(file.Path.LocalPath);
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary> Загрузка таблици из файла xml в потоке интерфейса </summary>
    public async Task<bool> LoadAsXmlAsync(string path)
    {
        bool result = false;
        // LoadAsXml changes Columns and the DataTable, so it runs on the UI thread; the closure
        // carries its result back out.
        await Dispatcher.UIThread.InvokeAsync(() =>
        {
            result = LoadAsXml(path);
        });
        return result;
    }

    /// <summary> Загрузка таблици из файла xml </summary>
    public bool LoadAsXml(string path)
    {
        DataSet ds = new ();
        // Rows are cleared before reading, so a file that fails to read leaves an empty table with
        // its columns kept.
        ClearRows();
        try
        {
            ds.ReadXml(path);
        }
        catch 
        { 
            return false;
        }

        // Only the first table of the file is read, and rows are added until the counts match.
        while (DataTable.Rows.Count < ds.Tables[0].Rows.Count)
            DataTable.Rows.Add();
        var names = new List<string>();
        for (int i = 0; i < ds.Tables[0].Columns.Count; i++)
            names.Add(ds.Tables[0].Columns[i].ColumnName);
        // File columns are matched to DataTable columns by name. Each cell is parsed as a double
        // and stored as text through the current culture, e.g. "3,5" is parsed as 3.5 and then
        // written as d.ToString().
        for (int i = 0; i < names.Count; i++)
        {
            if (DataTable.Columns.Contains(names[i]))
            {
                var number = DataTable.Columns.IndexOf(names[i]);
                for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                {
                    // Commas are turned into dots before parsing with the invariant culture. A cell
                    // that does not parse is left empty.
                    if (double.TryParse(ds.Tables[0].Rows[j].ItemArray[i].ToString().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
                        SetValueCell(number, j, d.ToString());
                }
            }
            else if (!LoadOnlyExistingColumns)
            {
                // The new column takes the file's column name as both name and tag. Its values are
                // written by position, using the count of Columns taken before the column is
                // added.
                var q = new ColumnTableViewModel(DataTable, ds.Tables[0].Columns[i].ColumnName, ds.Tables[0].Columns[i].ColumnName, RandomColors.GetNextColor());
                var index = Columns.Count;
                Columns.Add(q);
                for (int j = 0; j < ds.Tables[0].Rows.Count; j++)
                {
                    if (double.TryParse(ds.Tables[0].Rows[j].ItemArray[i].ToString().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var d))
                        SetValueCell(index, j, d.ToString());
                }
            }
        }
        return true;
    }

    /// <summary> Сохранения таблици в формате xml, с диалоговым окном выбора.
    /// <para/>При выборе .xlsx файлы будут сохранены в формате Excel </summary>
    public async Task<bool> SaveAsync()
    {
        // The table name is what DataSet.WriteXml uses for the element name of each row.
        DataTable.TableName = Name;
        var window = (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;
        TopLevel topLevel = null;
        if (window != null)
            topLevel = TopLevel.GetTopLevel(window);

        if (topLevel != null)
        {
            // One slot more than the registered formats, so Excel is always offered as the last
            // choice.
            var type = new FilePickerFileType[ExtensionsSaveXML.Count + 1];

            for (int i = 0; i < ExtensionsSaveXML.Count; i++)
                type[i] = new FilePickerFileType(ExtensionsSaveXML[i].NameType + "(*." + ExtensionsSaveXML[i].Extension + ")")
                { Patterns = new[] { "*." + ExtensionsSaveXML[i].Extension } };

            type[ExtensionsSaveXML.Count] = new FilePickerFileType("Таблица Excel (*.xlsx)") { Patterns = new[] { "*.xlsx" } };

            var storageProvider = topLevel.StorageProvider;
            var file = await storageProvider.SaveFilePickerAsync(new FilePickerSaveOptions()
            {
                Title = "Сохранить",
                FileTypeChoices = type,
            });

            if (file != null)
            {
                var ext = Path.GetExtension(file.Path.LocalPath);
                // Excel takes precedence over the registered formats whenever the extension
                // contains "xlsx".
                if (ext.Contains("xlsx"))
                    return SaveAsExcel(file.Path.LocalPath);
                else
                {
                    foreach (var saveData in ExtensionsSaveXML)
                    {
                        if (ext.Contains(saveData.Extension) && ext.Contains(saveData.Extension))
                        {
                            if (saveData.Func != null)
                                return saveData.Func(file.Path.LocalPath);
                            else
                                return saveData.FuncAsync != null && await saveData.FuncAsync(file.Path.LocalPath);
                        }
                    }
                }
            }
        }
        return false;
    }

    /// <summary> Сохранения таблици в формате Excel </summary>
    public bool SaveAsExcel(string filename)
    {
        try
        {
            IWorkbook workbook = new XSSFWorkbook();
            ISheet sheet = string.IsNullOrEmpty(Name) ? workbook.CreateSheet() : workbook.CreateSheet(Name);
            // Row 0 holds the column names, so DataTable row i goes to sheet row i + 1, and every
            // value is written as a text string.
            IRow row = sheet.CreateRow(0);
            for (int i = 0; i < DataTable.Columns.Count; i++)
                row.CreateCell(i).SetCellValue(DataTable.Columns[i].ColumnName);

            for (int i = 0; i < DataTable.Rows.Count; i++)
            {
                IRow row1 = sheet.CreateRow(i + 1);
                for (int j = 0; j < DataTable.Columns.Count; j++)
                {
                    ICell Row1 = row1.CreateCell(j);
                    if (DataTable.Rows[i].ItemArray != null)
                        Row1.SetCellValue(DataTable.Rows[i].ItemArray[j].ToString());
                }
            }
            // FileMode.Create overwrites an existing file, and the using block closes the stream
            // after the workbook is written.
            using (var fileData = new FileStream(filename, FileMode.Create))
            {
                workbook.Write(fileData, false);
            }
        }
        catch 
        { 
            // Any failure in building or writing the workbook is reported only as false.
            return false;
        }
        return true;
    }

    /// <summary> Сохранения таблици в формате xml </summary>
    public bool SaveAsXml(string path)
    {
        try
        {
            using (System.IO.FileStream writer = new System.IO.FileStream(path, System.IO.FileMode.Create))
            {
                // Adding the table to a new DataSet makes that set its owner, so every later save
                // takes the else branch and writes the whole owning set.
                if (DataTable.DataSet == null)
                {
                    DataSet ds = new() { Tables = { DataTable } };
                    ds.WriteXml(writer);
                }
                else
                    DataTable.DataSet.WriteXml(writer);
            }
        }
        catch 
        {
            // Any failure in opening or writing the file is reported only as false.
            return false;
        }
        return true;
    }
}
