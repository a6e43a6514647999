using System;
using NPOI.SS.Util;
using NPOI.SS.UserModel;

namespace SyvaRa.Extensions;

/// <summary>
/// Расширения для работы с Excel
/// </summary>
public static class ExtensionsExcel
{
    /// <summary>
    /// Вернуть имя ячейки Excel по индексу (4=D)
    /// </summary>
    /// <param name="index">Индекс ячейки</param>
    public static string GetExcelColumnNameIndexOf(int index)
    {
        // The index is 1-based: 1 gives A, 26 gives Z and 27 gives AA. Zero or negative gives an
        // empty string.
        string result = "";

        while (index > 0)
        {
            index--; // Excel имеет 1-индексированный столбец
            // Decrementing first makes this bijective base 26. For example, 28 becomes 27, which
            // gives rem 1 (B), then 1 becomes 0 (A), so the result is AB.
            var rem = index % 26;
            result = ((char)( 'A'+rem)).ToString() + result;
            index /= 26;
        }

        return result;
    } // string GetExcelColumnNameIndexOf

    #region sheet
    /// <summary>
    /// Получить текст из ячейки
    /// </summary>
    /// <param name="indexColumn">Индекс колонки</param>
    /// <param name="indexRow">Индекс строки</param>
    /// <param name="type">Тип получаемых данных</param>
    public static object GetTextCell(this ISheet sheet, int indexColumn, int indexRow, out Type type)
    {
        // Indexes are 0-based. A missing row or cell returns null, and type stays object.
        IRow? row = sheet.GetRow(indexRow);
        type = typeof(object);
        if (row == null) return null;

        ICell? cell = row.GetCell(indexColumn);
        if (cell == null) return null;

        // Inside a merged region the value is read from the region's top-left cell, which holds
        // the merged content.
        if (cell.IsMergedCell)
        {
            foreach (CellRangeAddress region in sheet.MergedRegions)
            {
                if (region.IsInRange(cell.RowIndex, cell.ColumnIndex))
                {
                    row = sheet.GetRow(region.FirstRow);
                    cell = row.GetCell(region.FirstColumn);
                }
            }
        }

        // Formula, error and blank cells return null, and type stays object.
        switch (cell.CellType)
        {
            case CellType.String:
                type = typeof(string);
                return cell.StringCellValue;
            case CellType.Numeric:
                type = typeof(double);
                return cell.NumericCellValue;
            case CellType.Boolean:
                type = typeof(bool);
                return cell.BooleanCellValue;
            case CellType.Blank:
                break;
            default:
                break;
        }

        return null;
    } // GetTextCell

    /// <summary>
    /// Записать значение в ячейку таблицы
    /// </summary>
    /// <param name="indexColumn">Индекс колонки</param>
    /// <param name="indexRow">Индекс строки</param>
    /// <param name="value">Значение для записи</param>
    public static void SetTextCell(this ISheet sheet, int indexColumn, int indexRow, object value)
    {
        var row = sheet.GetRow(indexRow);
        if(row == null)
        {
            row = sheet.CreateRow(indexRow);
        } 
            

        // CreateCell replaces any existing cell at this column.
        var cell = row.CreateCell(indexColumn);
        var type = value.GetType();
        // Only string, double and int are written, and any other type leaves the new cell blank.
        if (type == typeof(string))
        {
            cell.SetCellType(CellType.String);
            cell.SetCellValue((string)value);
        }
        else if (type == typeof(double))
        {
            cell.SetCellType(CellType.Numeric);
            cell.SetCellValue((double)value);
        }
        else if (type == typeof(int))
        {
            cell.SetCellType(CellType.Numeric);
            // The int is stored as a numeric double.
            cell.SetCellValue((int)value);
        }
    } // void SetTextCell


    /// <summary>
    /// Объединить ячейки
    /// </summary>
    /// <param name="indexColumnStart">Индекс колонки начальной ячейки</param>
    /// <param name="indexColumnStop">Индекс колонки конечной ячейки</param>
    /// <param name="indexRowStart">Индекс строки начальной ячейки</param>
    /// <param name="indexRowStop">Индекс строки конечной ячейки</param>
    public static void MergeCells(this ISheet sheet, int indexColumnStart, int indexColumnStop, int indexRowStart, int indexRowStop)
    {
        //индексы с 0
        var cellRange = new CellRangeAddress(indexRowStart, indexRowStop, indexColumnStart, indexColumnStop);          
        // Both bounds are inclusive, so rows 2 to 4 in column 1 merge three cells.
        sheet.AddMergedRegion(cellRange);
    }  // MergeCells

    /// <summary>
    /// Объединить ячейки
    /// </summary>
    /// <param name="columnIndex">Индекс колонки</param>
    /// <param name="indexRowStart">Индекс строки начальной ячейки</param>
    /// <param name="indexRowStop">Индекс строки конечной ячейки</param>
    public static void MergeCellsVertically(this ISheet sheet, int columnIndex, int indexRowStart, int indexRowStop)
    {
        // A single-row range would merge one cell, so it is skipped.
        if (indexRowStart == indexRowStop)
        {
            return;
        }
        // Negative indexes are ignored without error.
        if (columnIndex < 0)
        {
            return;
        }
        if (indexRowStart < 0)
        {
            return;
        }
        if (indexRowStop < 0)
        {
            return;
        }

        // Start and stop may come in either order. For example, 5 and 2 merge rows 2 through 5.
        int startIndex = (indexRowStart < indexRowStop) ? indexRowStart : indexRowStop;
        int stopIndex = (indexRowStop > indexRowStart) ? indexRowStop : indexRowStart;
   
        var mergedRegion = new CellRangeAddress(startIndex, stopIndex, columnIndex, columnIndex);
        sheet.AddMergedRegion(mergedRegion);
    }  // MergeCellsVertically
    #endregion sheet
} // ExtensionsExcel
