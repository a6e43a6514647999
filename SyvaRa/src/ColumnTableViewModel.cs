/*
 * Represents one double-typed column of a shared DataTable and keeps its header display in step.
 * The constructor adds the column to the table, named by the tag. The display name is built from
 * prefix, body and suffix parts through the replaceable UpdateName function. Change hooks push
 * name, visibility and sort settings to the grid column once ColumnTableTemplate has attached it,
 * and rename the DataTable column when the tag changes.
 */
using Avalonia.Controls;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using DynamicData;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.CompilerServices;

namespace SyvaRa
{
    public partial class ColumnTableViewModel : ObservableObject
    {
        [ObservableProperty]
        public string name = "";
        [ObservableProperty]
        public string tag = "";
        [ObservableProperty]
        public bool isVisible = true;
        [ObservableProperty]
        public ListSortDirection? sortDirection;
        [ObservableProperty]
        public int sortIndex = -1;
        [ObservableProperty]
        public TextBlock textBlock = new();
        [ObservableProperty]
        public Avalonia.Media.Color? color;
        [ObservableProperty]
        public int index;

        /// <summary>
        /// Parts of the display name; each setter below stores one part and rebuilds Name from all
        /// three, so a Name set directly is replaced at the next part change.
        /// </summary>
        private string suffixName = "";
        private string prefixName = "";
        private string bodyName = "";

        public void SetSuffixName(string suffix)
        {
            suffixName = suffix;
            Name = UpdateName(prefixName, bodyName, suffixName);
        }
        public void SetPrefixName(string prefix)
        {
            prefixName = prefix;
            Name = UpdateName(prefixName,bodyName,suffixName);
        }
        public void SetBodyName(string body)
        {
            bodyName = body;
            Name = UpdateName(prefixName, bodyName, suffixName);
        }
        public static string UpdateNameDefault(string prefix, string body, string suffix)
        {
            // Example: prefix "Max ", body "Speed" and suffix "km/h" give "Max Speed, km/h"; an
            // empty suffix gives "Max Speed" with no comma.
            return prefix + body + (suffix == string.Empty ? "" : ", ") + suffix;
        }

        /// <summary>
        /// Can be swapped for another formatter; it is read only when a part setter runs.
        /// </summary>
        public Func<string, string, string, string> UpdateName = UpdateNameDefault;

        public double Count => DataTable.Rows.Count;

        internal GridColumn? ColumnDataGridControlNORBETRA;
        private DataColumn ColumndataTable;
        private DataTable DataTable;
 
        public ColumnTableViewModel(DataTable dataTable, string name = "", string tag = "", Avalonia.Media.Color? color = null)
        {
            DataTable = dataTable;
            Color = color;
            Name = name; 
            // ColumndataTable is still null here, so OnTagChanged renames nothing.
            Tag = tag;
            // Equals the new column's position after the Add below; assigned to the field, so no
            // change notification is raised.
            index = dataTable.Columns.Count;
            // Add throws if the table already has a column with this name; an empty tag makes
            // DataTable choose a default name.
            ColumndataTable = dataTable.Columns.Add(Tag, typeof(double));


            TextBlock.FontSize = 14;
            TextBlock.FontWeight = FontWeight.Bold;
            TextBlock.Text = Name;
            if (Color != null)
            {
                TextBlock.Foreground = new SolidColorBrush((Avalonia.Media.Color)Color, 1);
            }
        }
        

        partial void OnNameChanged(string value)
        {
            TextBlock.Text = Name;
            if (ColumnDataGridControlNORBETRA != null) ColumnDataGridControlNORBETRA.Header = value; 
        }


        public void Clear()
        {
            // Uses the column's current position in the table, not the stored index.
            var tag = DataTable.Columns.IndexOf(ColumndataTable);
            for (int i = 0; i < DataTable.Rows.Count; i++)
            {
                // A null value stores DBNull in the cell; the rows themselves stay.
                DataTable.Rows[i].SetField(tag, (double?)null); 
            }
        }

        partial void OnTagChanged(string value)
        {
            if (ColumndataTable != null) ColumndataTable.ColumnName = value;
        }

        partial void OnIsVisibleChanged(bool value)
        {
            if(ColumnDataGridControlNORBETRA != null) ColumnDataGridControlNORBETRA.IsVisible = value;
        }
        partial void OnSortDirectionChanged(ListSortDirection? value)
        {
            if (ColumnDataGridControlNORBETRA != null) ColumnDataGridControlNORBETRA.SortDirection = value;
        }
        partial void OnSortIndexChanged(int value)
        {
            if (ColumnDataGridControlNORBETRA != null) ColumnDataGridControlNORBETRA.SortIndex = value;
        }
        partial void OnColorChanged(Avalonia.Media.Color? value)
        {
            // A null color keeps the previous foreground.
            if(value != null) TextBlock.Foreground = new SolidColorBrush((Avalonia.Media.Color)value, 1);
        }


    }
}
