/*
 * Wraps a peripheral device as a four-way switch with observable state for binding. When the
 * selected output changes, it sends a route command through ComDevice. GetInputOutput reads the
 * current route back into the selection. A range table pairs each output with an instrument and a
 * frequency span. That table converts to and from a DataTable, so the relay commands can export it
 * to XML, import it back, or clear it. The constructor installs default A1–A4 outputs and ranges,
 * and some subclasses replace both collections.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using SyvaRa;
using SyvaRa.Extensions;
using System.Collections.ObjectModel;
using System.Data;

namespace ObdeTra
{
    public partial class SwitchBase : ObservableObject
    {
        [ObservableProperty] private string name = "";
        [ObservableProperty] ObservableCollection<SwitchInputOutput> inputOutputs;
        [ObservableProperty] SwitchInputOutput selectedInputOutput;
        [ObservableProperty] ObservableCollection<RangeAutoModeSwitchViewModel> ranges;

        /// <summary>
        /// Sent as the route value when the selection is set to null.
        /// </summary>
        readonly string valueSetNullInputOutput = "A0";
        readonly string commandSetInputOutput = "route";
        readonly string commandLock = "SYSTem:KLOCk";
        public readonly PeripheralDeviceBase ComDevice;
        /// <summary>
        /// Used as the file filter for both the import dialog and the export dialog.
        /// </summary>
        public const string ExtensionFileRanges = "opcom";
        /// <summary>
        /// Export writes these column names and import looks them up, so both directions must keep
        /// the same names for saved files to load.
        /// </summary>
        private const string ColumnNameInputOutputName = "InputOutputName";
        private const string ColumnNameTypeToolMeasure = "TypeToolMeasure";
        private const string ColumnNameSerialNumberToolMeasure = "SerialNumberToolMeasure";
        private const string ColumnNameNameToolMeasure = "NameToolMeasure";
        private const string ColumnNameFrequencyStart = "FrequencyStart";
        private const string ColumnNameFrequencyStop = "FrequencyStop";
        private string DataTable => Name;

        /// <summary>
        /// Builds one range per default output, in the same order, so that Ranges[i] refers to
        /// InputOutputs[i].
        /// </summary>
        public SwitchBase(PeripheralDeviceBase comDeviceBase)
        {
            ComDevice = comDeviceBase;
            InputOutputs = new ObservableCollection<SwitchInputOutput>()
            {
                new SwitchInputOutput("1","A1"),
                new SwitchInputOutput("2","A2"),
                new SwitchInputOutput("3","A3"),
                new SwitchInputOutput("4","A4")
            };
            Ranges = new ObservableCollection<RangeAutoModeSwitchViewModel>()
            {
                new RangeAutoModeSwitchViewModel(InputOutputs[0]),
                new RangeAutoModeSwitchViewModel(InputOutputs[1]),
                new RangeAutoModeSwitchViewModel(InputOutputs[2]),
                new RangeAutoModeSwitchViewModel(InputOutputs[3])
            };
        }
        public void Unlock()
        {
            ComDevice.SendCommand(commandLock + " 0");
        }
        /// <summary>
        /// Selects the output whose ValueSet appears anywhere in the reply. If several match, the
        /// later one in the list wins, and if none match, the selection stays as it is. Assigning a
        /// different item fires OnSelectedInputOutputChanged, which sends a route command back to
        /// the device.
        /// </summary>
        public void GetInputOutput()
        {
            ComDevice.SendCommand(commandSetInputOutput + "?");

            var inputOutput = ComDevice.ReadResponse();
            foreach (var item in InputOutputs)
            {
                if (inputOutput.Contains(item.ValueSet))
                {
                    SelectedInputOutput = item;
                }
            }
        }

        /// <summary>
        /// Runs from the generated setter only when the value actually changes. A null selection
        /// sends valueSetNullInputOutput in place of an item's ValueSet.
        /// </summary>
        partial void OnSelectedInputOutputChanged(SwitchInputOutput value)
        {
            if (value == null)
            {
                ComDevice.SetParameters(commandSetInputOutput, valueSetNullInputOutput);
                return;
            }
            ComDevice.SetParameters(commandSetInputOutput, value.ValueSet);
        }


        /// <summary>
        /// Adds one row per range in Ranges order. The columns are added without a type, so they
        /// are string columns and the frequencies are stored as text. The measure type is written
        /// as its enum name, so SetDataSetRanges can parse it back.
        /// </summary>
        public DataTable GetDataSetRanges()
        {
            DataTable dataTable = new DataTable(Name);

            dataTable.Columns.Add(ColumnNameInputOutputName);
            dataTable.Columns.Add(ColumnNameTypeToolMeasure);
            dataTable.Columns.Add(ColumnNameNameToolMeasure);
            dataTable.Columns.Add(ColumnNameSerialNumberToolMeasure);
            dataTable.Columns.Add(ColumnNameFrequencyStart);
            dataTable.Columns.Add(ColumnNameFrequencyStop);

            for (int i = 0; i < Ranges.Count; i++)
            {
                dataTable.Rows.Add(Ranges[i].InputOutput.Name,
                    Ranges[i].TypeToolMeasure.Type.ToString(),
                    Ranges[i].NameToolMeasure,
                    Ranges[i].SerialNumberToolMeasure,
                    Ranges[i].FrequencyStart,
                    Ranges[i].FrequencyStop);
            }

            return dataTable;
        }
        /// <summary>
        /// Applies rows to ranges by position, not by output name. For example, with three rows and
        /// four ranges, ranges 0–2 are updated and range 3 keeps its values. Rows beyond
        /// Ranges.Count are ignored.
        /// </summary>
        public void SetDataSetRanges(DataTable dataTable)
        {
            for (int i = 0; i < Ranges.Count; i++)
            {
                if (i > dataTable.Rows.Count - 1) return;

                var InputOutput = dataTable.GetTextCell(ColumnNameInputOutputName, i);
                var TypeToolMeasure = dataTable.GetTextCell(ColumnNameTypeToolMeasure, i);
                var SerialNumberToolMeasure = dataTable.GetTextCell(ColumnNameSerialNumberToolMeasure, i);
                var NameToolMeasure = dataTable.GetTextCell(ColumnNameNameToolMeasure, i);
                var FrequencyStart = dataTable.GetTextCell(ColumnNameFrequencyStart, i);
                var FrequencyStop = dataTable.GetTextCell(ColumnNameFrequencyStop, i);

                Ranges[i].SerialNumberToolMeasure = SerialNumberToolMeasure;
                Ranges[i].NameToolMeasure = NameToolMeasure;
                // The type, output and frequencies change only when their cell parses or matches.
                // Otherwise the range keeps its previous value. Name and serial number are always
                // overwritten.
                if (Enum.TryParse(typeof(SyvaRa.TypeToolMeasure.Types), TypeToolMeasure, out object result) &&
                    result is SyvaRa.TypeToolMeasure.Types type)
                {
                    Ranges[i].TypeToolMeasure = SyvaRa.TypeToolMeasure.GetType(type);
                }

                foreach (var switchInputOutput in InputOutputs)
                {
                    // Matches by display name against this switch's own outputs. A name that
                    // matches none of them leaves the range's output unchanged.
                    if (switchInputOutput.Name == InputOutput)
                    {
                        Ranges[i].InputOutput = switchInputOutput;
                    }
                }

                if (Tools.ValueToDouble(FrequencyStart, out double FrequencyStartValue))
                {
                    Ranges[i].FrequencyStart = FrequencyStartValue;
                }
                if (Tools.ValueToDouble(FrequencyStop, out double FrequencyStopValue))
                {
                    Ranges[i].FrequencyStop = FrequencyStopValue;
                }

            }
        }

        [RelayCommand]
        private async Task ImportRanges()
        {
            var fileStreamRanges = await SyvaRa.FileTools.OpenFileAsync(FileMode.Open, "", ExtensionFileRanges);
            // Any read or parse failure is swallowed silently, leaving the ranges updated only as
            // far as the loop got. Because nothing escapes the catch, the stream is still closed
            // afterwards.
            try
            {
                DataSet dataSetRanges = new DataSet();
                dataSetRanges.ReadXml(fileStreamRanges);
                // Only the first table is read, whatever its name, so files exported under the
                // fixed table name load into any switch.
                SetDataSetRanges(dataSetRanges.Tables[0]);
            }
            catch { }
            if (fileStreamRanges != null)
            {
                fileStreamRanges.Close();
            }
        }
        [RelayCommand]
        private async Task ExportRanges()
        {
            var pathRanges = await SyvaRa.FileTools.ShowSaveDialogWindow("", ExtensionFileRanges);
            if (pathRanges == null) return;
            try
            {
                DataTable dataTableRanges = GetDataSetRanges();
                if (dataTableRanges == null) return;
                // The table is written under a fixed name instead of the switch Name.
                dataTableRanges.TableName = "com";

                dataTableRanges.WriteXml(pathRanges);
            }
            catch
            {
                await BaseMessages.ShowErrorAsync("Не удалось экспортировать данные");
            }

        }
        [RelayCommand]
        private async Task ClearRanges()
        {
            // Resets each range through its own Clear, which leaves its output assignment in
            // place.
            foreach (var range in Ranges)
            {
                range.Clear();
            }
        }
    }
}
