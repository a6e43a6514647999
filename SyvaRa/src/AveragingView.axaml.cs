/*
 * A user control that holds the state of an averaging counter as styled properties: a label width,
 * an enable flag, the current count, a maximum count and a reset command. Four paths set the
 * current count back to zero: the reset command, the buttonReset click handler, Button_Click, and
 * any change of MaxCountAveraging.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using CommunityToolkit.Mvvm.Input;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;
using Avalonia;
using System;
using System.Runtime.CompilerServices;
using System.Collections.Concurrent;

namespace SyvaRa
{
    public partial class AveragingView : UserControl
    {
        /// <summary>
        /// Зависимое свойство <see cref="WidthLabel" />
        /// </summary>
        public static readonly StyledProperty<double> WidthLabelProperty = AvaloniaProperty.Register<AveragingView, double>("WidthLabel", 65);

        public double WidthLabel
        {
            get { return GetValue(WidthLabelProperty); }
            set { SetValue(WidthLabelProperty, value); }
        }
        /// <summary>
        /// Зависимое свойство <see cref="IsEnableAveraging" />
        /// </summary>
        public static readonly StyledProperty<bool> IsEnableAveragingProperty = AvaloniaProperty.Register<AveragingView, bool>("IsEnableAveraging", false);

        public bool IsEnableAveraging
        {
            get { return GetValue(IsEnableAveragingProperty); }
            set { SetValue(IsEnableAveragingProperty, value); }
        }
        /// <summary>
        /// Зависимое свойство <see cref="CountAveraging" />
        /// </summary>
        public static readonly StyledProperty<int> CountAveragingProperty = AvaloniaProperty.Register<AveragingView, int>("CountAveraging", 0);

        /// <summary>
        /// Defaults to 0. This class only ever writes 0 here, and nothing in it keeps the value
        /// within MaxCountAveraging.
        /// </summary>
        public int CountAveraging
        {
            get { return GetValue(CountAveragingProperty); }
            set { SetValue(CountAveragingProperty, value); }
        }
        /// <summary>
        /// Зависимое свойство <see cref="MaxCountAveraging" />
        /// </summary>
        public static readonly StyledProperty<int> MaxCountAveragingProperty = AvaloniaProperty.Register<AveragingView, int>("MaxCountAveraging", 1);

        /// <summary>
        /// Defaults to 1. Every change to this value resets CountAveraging through the subscription
        /// made in the constructor.
        /// </summary>
        public int MaxCountAveraging
        {
            get { return GetValue(MaxCountAveragingProperty); }
            set { SetValue(MaxCountAveragingProperty, value); }
        }
        /// <summary>
        /// Зависимое свойство <see cref="CommandReset" />
        /// </summary>
        public static readonly StyledProperty<RelayCommand> CommandResetProperty = AvaloniaProperty.Register<AveragingView, RelayCommand>("CommandReset", default);

        public RelayCommand CommandReset
        {
            get { return GetValue(CommandResetProperty); }
            set { SetValue(CommandResetProperty, value); }
        }



        public AveragingView()
        {
            // Must run before buttonReset is used, because that field is filled from the loaded
            // markup.
            InitializeComponent();
            // Each instance gets its own command in place of the registered default of null. A
            // value set from outside later replaces it.
            CommandReset = new RelayCommand(new Action(() => CountAveraging = 0));

            buttonReset.Click += (s, a) => CountAveraging = 0;

            // GetObservable also pushes the current value when the subscription is made, so
            // CountAveraging is zeroed once during construction.
            this.GetObservable(MaxCountAveragingProperty).Subscribe(value => CountAveraging = 0);            
        }


        /// <summary>
        /// Performs the same reset as CommandReset and the buttonReset handler.
        /// </summary>
        public void Button_Click(object sender, RoutedEventArgs e)
        {
            CountAveraging = 0;
        }
    }
}
