using System;
using System.Data;
using System.Globalization;

namespace SyvaRa.Extensions;

/// <summary>
/// Расширительные методы для <see cref="DataTable"/>
/// </summary>
public static class ExtensionsDataTable
{
    /// <summary>
    /// Вернуть содержимое DataTable, преобразованное в строку
    /// </summary>
    /// <param name="table">Таблица</param>
    /// <param name="indexColumn">Индекс колонки в таблице для чтения</param>
    /// <param name="indexRow">Индекс строки в таблице для чтения</param>
    public static string GetTextCell(this DataTable table, int indexColumn, int indexRow)
    {
        // Out-of-range indexes give an empty string instead of throwing. The overloads pass -1
        // here for an unknown column name or column.
        if (indexColumn < 0)
            return "";
        if (indexColumn >= table.Columns.Count)
            return "";

        if (indexRow < 0)
            return "";
        if (indexRow >= table.Rows.Count)
            return "";

        // A null or DBNull cell also gives an empty string.
        return (table.Rows[indexRow].ItemArray[indexColumn])?.ToString() ?? "";
    } // string GetTextCell

    /// <summary>
    /// Вернуть содержимое DataTable, преобразованное в строку
    /// </summary>
    /// <param name="table">Таблица</param>
    /// <param name="columnName">Имя колонки в таблице для чтения</param>
    /// <param name="indexRow">Индекс строки в таблице для чтения</param>
    public static string GetTextCell(this DataTable table, string columnName, int indexRow)
    {
        var indexColumn = table.Columns.IndexOf(columnName);
        return table.GetTextCell(indexColumn, indexRow);
    } // string GetTextCell

    /// <summary>
    /// Вернуть содержимое DataTable, преобразованное в строку
    /// </summary>
    /// <param name="table">Таблица</param>
    /// <param name="column">Колонка в таблице для чтения</param>
    /// <param name="indexRow">Индекс строки в таблице для чтения</param>
    public static string GetTextCell(this DataTable table, DataColumn column, int indexRow)
    {
        var indexColumn = table.Columns.IndexOf(column);
        return table.GetTextCell(indexColumn, indexRow);
    } // string GetTextCell

    /// <summary>
    /// Установить значение ячейки
    /// </summary>
    /// <param name="table">Таблица</param>
    /// <param name="indexColumn">Индекс колонки в таблице для записи</param>
    /// <param name="indexRow">Индекс строки в таблице для записи</param>
    /// <param name="value">Значение для записи в ячейку</param>
    public static void SetTextCell(this DataTable table, int indexColumn, int indexRow, object value)
    {
        // Out-of-range indexes and read-only columns make the write a silent no-op.
        if (indexColumn < 0)
            return;
        if (indexColumn >= table.Columns.Count)
            return;

        if (indexRow < 0)
            return;
        if (indexRow >= table.Rows.Count)
            return;

        if (table.Columns[indexColumn].ReadOnly)
            return;

        // An empty string written to a double column clears the cell to null instead of being
        // converted.
        if (table.Columns[indexColumn].DataType == typeof(double) && value.GetType() != typeof(double) && value == string.Empty)
        {
            try
            {
                table.Rows[indexRow].SetField<double?>(indexColumn, null);
            }
            catch
            { }
        }
        else
        {
            // A value the column cannot take is swallowed, and the call still returns normally.
            try
            {
                table.Rows[indexRow].SetField(indexColumn, value);
            }
            catch
            { }
        }
    } // void SetTextCell

    /// <summary>
    /// Записать значение => последнюю строку таблицы в указанную колонку
    /// </summary>
    /// <param name="table">Таблица</param>
    /// <param name="indexColumn">Индекс колонки для записи</param>
    /// <param name="value">Значение для записи</param>
    public static void SetTextCellLastRow(this DataTable table, int indexColumn, object value)
    {
        // On an empty table the row index is -1, so nothing is written.
        var indexRowLast = table.Rows.Count - 1;
        table.SetTextCell(indexColumn, indexRowLast, value);
    } // void SetTextCellLastRow

    /// <summary>
    /// Записать значение => последнюю строку таблицы в указанную колонку
    /// </summary>
    /// <param name="table">Таблица</param>
    /// <param name="columnName">Имя колонки для записи</param>
    /// <param name="value">Значение для записи</param>
    public static void SetTextCellLastRow(this DataTable table, string columnName, object value)
    {
        // An unknown column name gives -1, and on an empty table the row index is -1; either way
        // nothing is written.
        var indexColumn = table.Columns.IndexOf(columnName);
        var indexRow = table.Rows.Count - 1;
        table.SetTextCell(indexColumn, indexRow, value);
    } // void SetTextCellLastRow

    /// <summary>
    /// Вставить пустую строку в таблицу по индексу
    /// </summary>
    /// <param name="table">Таблица</param>
    /// <param name="index">Индекс предполагаемой строки</param>
    public static DataRow InsertRow(this DataTable table, int index)
    {
        // Add creates a row with the column defaults. RemoveAt detaches it so InsertAt can place
        // it at the index. An index past the end appends the row.
        var row = table.Rows.Add(Array.Empty<object>());
        table.Rows.RemoveAt(table.Rows.Count - 1);
        table.Rows.InsertAt(row, index);
        return row;
    } // InsertRow

    /// <summary>
    /// Фильтрация данных в таблице по частоте
    /// </summary>
    /// <param name="dataTable">Таблица</param>
    /// <param name="columnName">Имя колонки в таблице для фильтрации</param>
    /// <param name="maxFreq">Максимальное значение фильтра</param>
    public static void FilterData(ref DataTable dataTable, string columnName, double maxFreq)
    {
        // Keeps rows with 0 < value <= maxFreq, sorted ascending by the column. The invariant
        // culture keeps a dot separator in the filter expression, for example 2.5 rather than 2,5.
        var dataView = dataTable.DefaultView;
        dataView.Sort = columnName;
        dataView.RowFilter = columnName + " <= " + maxFreq.ToString(CultureInfo.InvariantCulture);
        // ToTable builds a new table and the ref replaces the caller's reference. The old table
        // keeps its rows, but its DefaultView keeps this sort and filter.
        dataTable = dataView.ToTable();

        // The second pass filters the new table through its own view.
        dataView = dataTable.DefaultView;
        dataView.Sort = columnName;
        dataView.RowFilter = columnName + " > 0";
        dataTable = dataView.ToTable();
    } // void FilterData
} // ExtensionsDataTable
