using System;
using System.Collections.Generic;
using System.Linq;
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using ParnasCharts;
using ParnasData;

namespace SOLBELIA
{
    /// <summary>
    /// Results of one signal (one tab) of a method: the results chart and the table, whose first
    /// column is the frequency. The per-method data holders add their series and columns.
    /// </summary>
    public abstract partial class DataSignalBase : ObservableObject
    {
        [ObservableProperty] private string _name;

        public ResultsChart ResultsChart { get; } = new();
        public TableDataViewModel Table { get; } = new();
        public ColumnTableDataViewModel ColumnFrequency { get; }

        protected DataSignalBase(string name, string headerFrequency)
        {
            _name = name;
            ResultsChart.Name = name;
            ResultsChart.AxisX.Label = headerFrequency;
            ResultsChart.AxisLeft.Label = "Уровень";
            Table.DataTable.TableName = "Results";
            Table.SetSaveTableName(name);
            ColumnFrequency = Table.AddColumn("freq", headerFrequency).SetColor(Colors.SteelBlue);
        }

        partial void OnNameChanged(string value)
        {
            ResultsChart.Name = value;
            Table.SetSaveTableName(value);
        }

        /// <summary>
        /// Clears every result curve and the table.
        /// </summary>
        public virtual void Reset()
        {
            foreach (var series in ResultsChart.Series)
                series.Clear();
            Table.Clear();
        }
    }

    /// <summary>
    /// A signal measured over a list of LF frequencies chosen from TypeListFreqsLF; the Custom list
    /// is the method's own (customFrequencies). The list type cannot change while the table holds
    /// results.
    /// </summary>
    public abstract partial class DataSignalFrequenciesBase : DataSignalBase
    {
        private readonly Func<List<double>> customFrequencies;

        [ObservableProperty] private List<TypeListFreqsLF> _typesListFrequenciesList = TypeListFreqsLF.All;
        [ObservableProperty] private TypeListFreqsLF _selectedTypeListFrequencies;
        [ObservableProperty] private bool _isCustomListFrequencies;
        [ObservableProperty] private List<double> _frequencies = new();
        /// <summary>
        /// Полоса, Гц: окно спектра вокруг частоты и полоса расчёта с/ш.
        /// </summary>
        [ObservableProperty] private double _span = 40;

        protected DataSignalFrequenciesBase(string name, Func<List<double>> customFrequencies) : base(name, "Частота, Гц")
        {
            this.customFrequencies = customFrequencies;
            SelectedTypeListFrequencies = TypesListFrequenciesList[0];
        }

        partial void OnSelectedTypeListFrequenciesChanged(TypeListFreqsLF? oldValue, TypeListFreqsLF newValue)
        {
            if (oldValue != null && Table.Count > 0)
            {
                // The rows belong to the old list: the change is refused.
                _selectedTypeListFrequencies = oldValue;
                OnPropertyChanged(nameof(SelectedTypeListFrequencies));
                _ = Messages.ShowErrorChangedtypeListFrequencies();
                return;
            }
            UpdateFrequencies();
        }

        /// <summary>
        /// Takes the frequencies of the selected list (the method's custom list for Custom).
        /// </summary>
        public void UpdateFrequencies()
        {
            IsCustomListFrequencies = SelectedTypeListFrequencies.Type == TypeListFreqsLF.Types.Custom;
            Frequencies = IsCustomListFrequencies ? customFrequencies().ToList() : SelectedTypeListFrequencies.Data.ToList();
        }
    }
}
