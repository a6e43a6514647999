/*
 * Extension and helper methods over NPOI's XWPF model that read, write, merge and copy Word table
 * cells, plus a converter that renders a Word table into an Excel sheet. Reads turn a grid column
 * into the physical cell that covers it by summing gridSpan values. For vertical merges they
 * follow vMerge marks up to the restart cell. The Excel converter uses the same gridSpan
 * arithmetic in two passes: first it sizes vertical merges, then it writes cells and merged
 * regions. The copy helpers chain from table to row to cell to paragraph to run, and several merge
 * and read methods catch every exception silently.
 */
using NPOI.OpenXmlFormats.Dml.WordProcessing;
using NPOI.OpenXmlFormats.Wordprocessing;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XWPF.UserModel;

namespace SyvaRa.Extensions
{

    public static class ExtensionsWord
    {
        /// <summary>
        /// Default font family used by SetDataMergeAllCellsInRow when no font is passed.
        /// </summary>
        public const string TimesNewRoman = "Times New Roman";

        /// <summary>
        /// Returns the text at grid column indexColumn of row indexRow. It translates that grid
        /// column into the index of the physical cell covering it, and for a vertically merged cell
        /// it returns the text of the restart cell above. Any exception yields an empty string.
        /// </summary>
        public static string GetTextCell(this XWPFTable table, int indexColumn, int indexRow)
        {
            try
            {
                // dict maps each grid column covered by a horizontally merged cell to that cell's
                // physical index; q counts the extra grid columns those merges add.
                Dictionary<int, int> dict = new();
                int q = 0;

                // Example: cells spanning 2,1,1 with indexColumn 2. At i 0 the map gets 0→0 and
                // 1→0 and q becomes 1; at i 1 the span is 1. The lookup then misses 2 and yields 2
                // - 1 = 1, the second physical cell.
                for (int i = 0; i < indexColumn; i++)
                {
                    var firstCell = table.GetRow(indexRow).GetCell(i);
                    if (firstCell == null || i + q > indexColumn) break;
                    // A missing gridSpan, or one whose value does not parse, counts as a span of
                    // 1.
                    int gridSpan = int.TryParse(firstCell.GetCTTc().tcPr.gridSpan?.val, out var gs) ? gs : 1;
                    if (gridSpan > 1)
                    {
                        for (int j = 0; j < gridSpan; j++) dict.Add(i + j + q, i);
                        q += gridSpan - 1;
                    }
                }
                if (dict.Count > 0)
                {
                    // Only grid columns covered by a merge are in the map; any other index is
                    // shifted back by the extra grid columns of the merges before it.
                    indexColumn = dict.TryGetValue(indexColumn, out var startCell) ? startCell : indexColumn - q;
                }

                XWPFTableCell cell = table.GetRow(indexRow).GetCell(indexColumn);

                // When the computed index has no physical cell, scan leftward for a merged cell
                // whose span reaches that index. The loop runs down to 0 without stopping, so the
                // lowest-indexed match is the one kept.
                if (cell == null)
                {
                    for (int c = indexColumn; c >= 0; c--)
                    {
                        var tableCell = table.GetRow(indexRow).GetCell(c);
                        if (tableCell != null)
                        {
                            int gridSpan = int.TryParse(tableCell.GetCTTc().tcPr.gridSpan?.val, out var gs) ? gs : 1;
                            if (gridSpan > 1 && c + gridSpan >= indexColumn)
                            {
                                cell = table.GetRow(indexRow).GetCell(c);
                            }
                        }
                    }

                    if (cell == null)
                    {
                        return string.Empty;
                    }
                }
                int.TryParse(cell.GetCTTc().tcPr.gridSpan?.val, out q);

                // A vertical merge shows its text only in the restart cell, so rows above are
                // walked at the same physical index until a restart mark is met. If none is found,
                // the cell's own text is returned.
                if (cell.GetCTTc().tcPr.vMerge != null)
                {
                    for (int r = indexRow; r >= 0; r--)
                    {
                        XWPFTableCell tempCell = table.GetRow(r).GetCell(indexColumn);

                        if (tempCell != null && tempCell.GetCTTc().tcPr.vMerge.val == ST_Merge.restart)
                        {
                            return tempCell.GetText();
                        }
                    }
                }

                return cell.GetText();
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Merges every physical cell of the row into the first. A negative indexRow means the last
        /// row, and errors are ignored.
        /// </summary>
        public static void MergeAllCellsInRow(this XWPFTable table, int indexRow)
        {
            try
            {
                if (indexRow < 0)
                {
                    indexRow = table.NumberOfRows - 1;
                }

                // Index of the last physical cell, used as the inclusive end passed to
                // MergeCellsHorizontally.
                int countColumns = table.GetRow(indexRow).GetTableCells().Count - 1;
                MergeCellsHorizontally(table, indexRow, 0, countColumns);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Merges the whole row first, so that cell 0 is the merged cell, then writes value into it
        /// centered in the given font. A negative indexRow selects the last row.
        /// </summary>
        public static void SetDataMergeAllCellsInRow(this XWPFTable table, int indexRow, 
            object value, string fontFamily = TimesNewRoman)
        {
            try
            {
                if (indexRow < 0)
                {
                    indexRow = table.NumberOfRows - 1;
                }

                int countColumns = table.GetRow(indexRow).GetTableCells().Count - 1;
                MergeCellsHorizontally(table, indexRow, 0, countColumns);
                SetTextCell(table, 0, indexRow, value, fontFamily);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Shorthand that targets the last row by passing -1.
        /// </summary>
        public static void SetDataMergeAllCellsInRow(this XWPFTable table, 
            object value, string fontFamily = TimesNewRoman)
        {
            SetDataMergeAllCellsInRow(table, -1, value, fontFamily);
        }

        /// <summary>
        /// Merges the row's cells from startColumn to endColumn through NPOI; any exception is
        /// ignored.
        /// </summary>
        public static void MergeCellsHorizontally(this XWPFTable table, int rowIndex, int startColumn, int endColumn)
        {
            try
            {
                table.GetRow(rowIndex).MergeCells(startColumn, endColumn);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Marks the cells at physical index columnIndex from startRow to endRow inclusive as one
        /// vertical merge. The first gets restart and the rest get continue, which is what
        /// GetTextCell and ConvertTableWordToExcel read back. A negative endRow means the last row.
        /// </summary>
        public static void MergeCellsVertically(this XWPFTable table, int columnIndex, int startRow, int endRow)
        {
            try
            {
                if (columnIndex < 0)
                {
                    return;
                }
                if (endRow < 0)
                {
                    endRow = table.NumberOfRows - 1;
                }
                for (int i = startRow; i <= endRow; i++)
                {
                    XWPFTableCell currentCell = table.GetRow(i).GetCell(columnIndex);
                    // A row without a cell at this index ends the loop; rows already marked keep
                    // their marks.
                    if (currentCell == null)
                    {
                        return;
                    }
                    // A cell without properties gets a new tcPr so the vMerge can be attached.
                    var tcPr = currentCell.GetCTTc().tcPr ?? currentCell.GetCTTc().AddNewTcPr();
                    if (i == startRow)
                    {
                        tcPr.AddNewVMerge().val = ST_Merge.restart;
                    }
                    else
                    {
                        tcPr.AddNewVMerge().val = ST_Merge.@continue;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Counts the grid columns declared in tblGrid. This can exceed a row's physical cell count
        /// when cells span several columns.
        /// </summary>
        public static int GetCountColumns(this XWPFTable table)
        {
            return table.GetCTTbl().tblGrid.gridCol.Count;
        }

        /// <summary>
        /// Replaces the text of a cell's first paragraph with value.ToString() in a single non-bold
        /// run, centered horizontally and vertically. A negative indexRow selects the last row and
        /// a negative indexColumn the last physical cell. Nothing here is caught, so a null value
        /// throws.
        /// </summary>
        public static void SetTextCell(this XWPFTable table, int indexColumn, int indexRow,
            object value, string fontFamily = "")
        {
            if (indexRow < 0)
            {
                indexRow = table.NumberOfRows - 1;
            }
            XWPFTableRow row = table.GetRow(indexRow);
            if (indexColumn < 0)
            {
                indexColumn = row.GetTableCells().Count - 1;
            }
            XWPFTableCell cell = row.GetCell(indexColumn);
            XWPFParagraph paragraph;
            
            if (cell.Paragraphs.Count > 0)
            {
                paragraph = cell.GetParagraphArray(0);
            }
            else
            {
                paragraph = cell.AddParagraph();
            }
            // All existing runs are removed so that earlier text and formatting do not remain
            // beside the new run; any other paragraphs in the cell are left as they are.
            if (paragraph.Runs.Count > 0)
            {
                while (paragraph.Runs.Count > 0)
                {
                    paragraph.RemoveRun(0);
                }
            }
            XWPFRun run = paragraph.CreateRun();
            run.IsBold = false;
            run.FontFamily = fontFamily;
            paragraph.SpacingAfter = 0;
            run.SetText(value.ToString());
            paragraph.Alignment = ParagraphAlignment.CENTER;
            paragraph.VerticalAlignment = TextAlignment.CENTER;
            cell.SetVerticalAlignment(XWPFTableCell.XWPFVertAlign.CENTER);
        }


        #region Insert Column And Copy Row
        // Метод для копирования свойств ячейки
        private static void CopyCellContent(XWPFTableCell source, XWPFTableCell destination)
        {
            // Очищаем целевую ячейку от существующего содержимого
            while (destination.Paragraphs.Count > 0)
            {
                destination.RemoveParagraph(0);
            }

            // Копируем параграфы из исходной ячейки
            foreach (var paragraph in source.Paragraphs)
            {
                var newParagraph = destination.AddParagraph();
                newParagraph.Alignment = paragraph.Alignment;

                // Копируем run'ы с их параметрами форматирования
                foreach (var run in paragraph.Runs)
                {
                    var newRun = newParagraph.CreateRun();
                    // Only text element 0 of each run is copied, together with font family, size,
                    // bold, italic and color.
                    newRun.SetText(run.GetText(0));
                    newRun.FontFamily = run.FontFamily;
                    newRun.FontSize = run.FontSize;
                    newRun.IsBold = run.IsBold;
                    newRun.IsItalic = run.IsItalic;
                    newRun.SetColor(run.GetColor());
                }
            }

            // Копируем вертикальное выравнивание
            if (source.GetVerticalAlignment() is XWPFTableCell.XWPFVertAlign alignment)
            {
                // The pattern match skips this step when the source has no vertical alignment; the
                // cell color is copied afterwards either way.
                destination.SetVerticalAlignment(alignment);
            }

            destination.SetColor(source.GetColor());
        }


        // Метод для вставки нового столбца после определенной позиции
        public static void InsertColumn(XWPFTable table, int position)
        {
            // Rebuilds each row in place. A new row is inserted at the row's index and filled with
            // copies of the cells before position, one empty cell, and copies of the rest. The
            // original row is then removed, so the row count stays the same and the loop index
            // stays in step.
            for (int row = 0; row < table.Rows.Count; row++)
            {
                XWPFTableRow currentRow = table.GetRow(row);
                List<XWPFTableCell> cells = currentRow.GetTableCells().ToList();
                int insertIndex = table.Rows.IndexOf(currentRow);
                XWPFTableRow newRow = table.InsertNewTableRow(insertIndex);

                // Копируем ячейки до вставляемой позиции
                for (int col = 0; col < position; col++)
                {
                    // Example: cells A,B with position 1 give A, empty, B. A position larger than
                    // the row's cell count throws here.
                    CopyCellContent(cells[col], newRow.CreateCell());
                }

                // Добавляем новую пустую ячейку
                newRow.CreateCell();

                // Копируем оставшиеся ячейки
                for (int col = position; col < cells.Count; col++)
                {
                    CopyCellContent(cells[col], newRow.CreateCell());
                }
                // The insert pushed the original row down by one; removing it leaves the rebuilt
                // row at the original index.
                table.RemoveRow(insertIndex + 1);
            }
        }

        // Метод для вставки полной копии таблицы
        public static XWPFTable InsertTableCopy(XWPFDocument document, XWPFTable sourceTable, int insertPosition)
        {
            // Builds a copy of sourceTable with document.CreateTable(insertPosition). Width and
            // tblPr are taken from the source, and every source row is appended with its
            // properties, cells, paragraphs and runs through CopyRow.
            var copiedTable = document.CreateTable(insertPosition);

            // Копируем свойства таблицы
            copiedTable.Width = sourceTable.Width;
            copiedTable.GetCTTbl().tblPr = sourceTable.GetCTTbl().tblPr;

            // Копируем строки с сохранением стилей
            foreach (var row in sourceTable.Rows)
            {
                // Rows are appended after the default row CreateTable produced, which is removed
                // once copying is done.
                var newRow = copiedTable.InsertNewTableRow(copiedTable.NumberOfRows);
                CopyRow(row, newRow);
            }
            copiedTable.RemoveRow(0);

            return copiedTable;
        }

        // Метод для копирования строки с сохранением структуры и свойств
        private static void CopyRow(XWPFTableRow sourceRow, XWPFTableRow destRow)
        {
            // Копируем свойства строки (в том числе признак isHeader)
            destRow.GetCTRow().trPr = sourceRow.GetCTRow().trPr;

            // Cells are appended in source order, so physical indices match the source row.
            foreach (var cell in sourceRow.GetTableCells())
            {
                var newCell = destRow.AddNewTableCell();
                CopyCell(cell, newCell);
            }
        }

        // Метод для детального копирования ячейки
        private static void CopyCell(XWPFTableCell sourceCell, XWPFTableCell destCell)
        {
            // Копируем свойства ячейки (ширина, объединение и т.д.)
            destCell.GetCTTc().tcPr = sourceCell.GetCTTc().tcPr;

            // Копируем параграфы и их содержимое
            destCell.RemoveParagraph(0);
            foreach (var paragraph in sourceCell.Paragraphs)
            {
                // Each source paragraph becomes a new destination paragraph, which CopyParagraph
                // fills with alignment, spacing and runs.
                var newParagraph = destCell.AddParagraph();
                CopyParagraph(paragraph, newParagraph);
            }

            // Копируем специфические свойства объединения ячеек
            if (sourceCell.GetCTTc().tcPr != null)
            {
                var sourceSpan = sourceCell.GetCTTc().tcPr.gridSpan;
                if (sourceSpan != null)
                {
                    destCell.GetCTTc().tcPr.gridSpan = sourceSpan;
                }
            }
        }

        // Метод для копирования параграфов
        private static void CopyParagraph(XWPFParagraph sourcePara, XWPFParagraph destPara)
        {
            // Копируем выравнивание
            destPara.Alignment = sourcePara.Alignment;
            // Spacing before and after is copied here as well as alignment; CopyCellContent copies
            // only alignment.
            destPara.SpacingAfter = sourcePara.SpacingAfter;
            destPara.SpacingBefore = sourcePara.SpacingBefore;

            // Копируем все раны (части текста)
            foreach (var run in sourcePara.Runs)
            {
                var newRun = destPara.CreateRun();
                CopyRun(run, newRun);
            }
        }

        // Метод для копирования ранов с полным форматированием
        private static void CopyRun(XWPFRun sourceRun, XWPFRun destRun)
        {
            // Copies font family, size, bold, italic and color, then text element 0 of the source
            // run.
            destRun.FontFamily = sourceRun.FontFamily;
            destRun.FontSize = sourceRun.FontSize;
            destRun.IsBold = sourceRun.IsBold;
            destRun.IsItalic = sourceRun.IsItalic;
            destRun.SetColor(sourceRun.GetColor());
            destRun.SetText(sourceRun.GetText(0));
        }
        #endregion

        #region Other Method's
        /// <summary>
        /// In the cell's first paragraph, replaces every occurrence of oldValeue with
        /// value.ToString() and rewrites the paragraph as one unformatted run. Because
        /// paragraph.Text joins all runs, a match split across runs is still found. The cell is
        /// centered vertically whether or not a match is found, and a missing cell returns without
        /// change.
        /// </summary>
        public static void ReplaceTextCell(XWPFTable table, int indexColumn, int indexRow,
           string oldValeue, object value)
        {
            XWPFTableCell cell = table.GetRow(indexRow).GetCell(indexColumn);
            if (cell == null)
            {
                return;
            }
            XWPFParagraph paragraph;

            if (cell.Paragraphs.Count > 0)
            {
                paragraph = cell.GetParagraphArray(0);
            }
            else
            {
                paragraph = cell.AddParagraph();
            }

            cell.SetVerticalAlignment(XWPFTableCell.XWPFVertAlign.CENTER);

            if (paragraph.Text.Contains(oldValeue))
            {
                // Получаем весь текст абзаца
                string fullText = paragraph.Text;

                // Заменяем в целом тексте
                string newText = fullText.Replace(oldValeue, value.ToString());

                // Удаляем все существующие runs
                while (paragraph.Runs.Count > 0)
                {
                    paragraph.RemoveRun(0);
                }

                // Создаем новый run с объединенным текстом
                XWPFRun newRun = paragraph.CreateRun();
                newRun.SetText(newText);
            }
        }

        /// <summary>
        /// Writes headers into row 0, one per physical cell starting at index 0. Where a first run
        /// exists it is reused, so its formatting stays, and it is set bold and centered. The row
        /// needs at least headers.Length cells.
        /// </summary>
        public static void SetTableHederColumns(XWPFTable table, string[] headers)
        {
            for (int i = 0; i < headers.Length; i++)
            {
                XWPFTableCell cell = table.GetRow(0).GetCell(i);
                XWPFParagraph paragraph;

                if (cell.Paragraphs.Count > 0)
                {
                    paragraph = cell.GetParagraphArray(0);
                }
                else
                {
                    paragraph = cell.AddParagraph();
                }

                XWPFRun run;

                if (paragraph.Runs.Count > 0)
                {
                    run = paragraph.Runs[0];
                }
                else
                {
                    run = paragraph.CreateRun();
                }

                run.IsBold = true;
                paragraph.SpacingAfter = 0;
                run.SetText(headers[i]);
                paragraph.Alignment = ParagraphAlignment.CENTER;
                cell.SetVerticalAlignment(XWPFTableCell.XWPFVertAlign.CENTER);
            }

        }

        #endregion

        /// <summary>
        /// Конвертирует таблицу Word таблицу в шит Excel
        /// </summary>
        /// <param name="table">Таблица ворд</param>
        /// <param name="sheet">Шит таблицы EXCEL</param>
        /// <returns>true - конвертирование успешное</returns>
        public static bool ConvertTableWordToExcel(XWPFTable table, ref ISheet sheet)
        {
            // One style is created and shared by every written cell: wrapped text, centered
            // horizontally and vertically, thin borders on all four sides.
            ICellStyle cellStyle = sheet.Workbook.CreateCellStyle();
            cellStyle.WrapText = true;
            cellStyle.Alignment = HorizontalAlignment.Center;

            cellStyle.BorderBottom = BorderStyle.Thin;
            cellStyle.BorderLeft = BorderStyle.Thin;
            cellStyle.BorderRight = BorderStyle.Thin;
            cellStyle.BorderTop = BorderStyle.Thin;

            cellStyle.VerticalAlignment = VerticalAlignment.Center;
            List<CellRangeAddress> mergedCells = new List<CellRangeAddress>();
            // verticalMergeInfo keys each restart cell by its Word row and grid column, which is
            // the sum of the spans before it. The value is how many rows the merge covers.
            Dictionary<(int rowIndex, int colIndex), int> verticalMergeInfo = new Dictionary<(int, int), int>();

            int excelRow = 0;


            // Первый проход: определяем вертикальные объединения
            for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
            {
                XWPFTableRow tableRow = table.Rows[rowIndex];
                int columnPos = 0; // Позиция в столбцах таблицы Word

                foreach (XWPFTableCell tableCell in tableRow.GetTableCells())
                {
                    // Обработка горизонтальных объединений
                    int colSpan = int.TryParse(tableCell.GetCTTc().tcPr.gridSpan?.val, out int span) ? span : 1;

                    // Обработка вертикальных объединений
                    int rowSpan = 1;
                    if (tableCell.GetCTTc().tcPr.vMerge?.val == ST_Merge.restart)
                    {
                        rowSpan = CalculateRowSpan(table, rowIndex, columnPos);
                        verticalMergeInfo[(rowIndex, columnPos)] = rowSpan;
                    }

                    columnPos += colSpan;
                }
            }


            // Each Word row becomes the next sheet row, and each physical cell is written at its
            // grid column. excelColumn therefore matches the key used in the first pass.
            for (int rowIndex = 0; rowIndex < table.Rows.Count; rowIndex++)
            {
                XWPFTableRow tableRow = table.Rows[rowIndex];
                IRow excelDataRow = sheet.CreateRow(excelRow++);
                int excelColumn = 0;
                var columns = tableRow.GetTableCells();
                for (int i = 0; i < columns.Count; i++)

                {
                    XWPFTableCell tableCell = columns[i];
                    string cellValue = tableCell.GetText();
                    NPOI.SS.UserModel.ICell excelDataCell = excelDataRow.CreateCell(excelColumn);

                    // Text that parses as int becomes a numeric cell; otherwise
                    // Tools.ValueToDouble is tried, and anything else is kept as a string.
                    if (int.TryParse(cellValue, out int valueInt))
                    {
                        excelDataCell.SetCellType(CellType.Numeric);
                        excelDataCell.SetCellValue(valueInt);
                    }
                    else if (Tools.ValueToDouble(cellValue, out double valueDouble))
                    {
                        excelDataCell.SetCellType(CellType.Numeric);
                        excelDataCell.SetCellValue(valueDouble);
                    }
                    else
                    {
                        excelDataCell.SetCellType(CellType.String);
                        excelDataCell.SetCellValue(cellValue);
                    }
                    excelDataCell.CellStyle = cellStyle;




                    int colSpan = int.TryParse(tableCell.GetCTTc().tcPr.gridSpan?.val, out int span) ? span : 1;
                    int rowSpan = verticalMergeInfo.TryGetValue((rowIndex, excelColumn), out int vSpan) ? vSpan : 1;

                    // A region is recorded when the cell spans several columns or starts a
                    // vertical merge; the example above gives rows 0–2, columns 0–1. Continue
                    // cells are still written, inside that region.
                    if (colSpan > 1 || rowSpan > 1)
                    {
                        CellRangeAddress region = new CellRangeAddress(
                            excelDataRow.RowNum,
                            excelDataRow.RowNum + rowSpan - 1,
                            excelColumn,
                            excelColumn + colSpan - 1
                        );
                        mergedCells.Add(region);
                    }

                    excelColumn += colSpan;
                }
            }
            // Regions are added only after all rows are written. The method returns true whenever
            // it finishes without an exception.
            foreach (var merge in mergedCells)
            {
                sheet.AddMergedRegion(merge);
            }
            return true;
        }

        /// <summary>
        /// Получает ячейку в указанном столбце (с учетом смещения gridSpan)
        /// </summary>
        private static XWPFTableCell GetCellInColumn(XWPFTableRow row, int targetCol)
        {
            // Walks the row summing spans and returns the cell whose grid range [currentCol,
            // currentCol + colSpan) contains targetCol, or null when targetCol lies past the row.
            // Example: spans 2,1 with targetCol 2 return the second cell.
            int currentCol = 0;
            foreach (XWPFTableCell cell in row.GetTableCells())
            {
                int colSpan = int.TryParse(cell.GetCTTc().tcPr.gridSpan?.val, out int span) ? span : 1;
                if (targetCol >= currentCol && targetCol < currentCol + colSpan)
                {
                    return cell;
                }
                currentCol += colSpan;
            }
            return null;
        }



        /// <summary>
        /// Вычисляет количество объединяемых строк
        /// </summary>
        private static int CalculateRowSpan(XWPFTable table, int startRow, int startCol)
        {
            // Counts the restart row plus each following row whose cell at the same grid column
            // carries a continue mark. It stops at the first row without one, so a merge with no
            // continue rows has a span of 1.
            int span = 1;
            for (int r = startRow + 1; r < table.Rows.Count; r++)
            {
                var nextRowCell = GetCellInColumn(table.Rows[r], startCol);
                if (nextRowCell == null || nextRowCell.GetCTTc().tcPr.vMerge?.val != ST_Merge.@continue)
                    break;
                span++;
            }
            return span;
        }
    }
}
