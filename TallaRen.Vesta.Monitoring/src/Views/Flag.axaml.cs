/*
 * Shows whether one bit of a 32-bit flag word is set, as a colored brush. Changing Number or Flags
 * reaches OnPropertyChanged, which calls UpdateStatus to test bit Number-1 and assign Status,
 * whose setter raises the change and redraws.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Media;

namespace TallaRen.Vesta.Monitoring.Views
{
    internal sealed partial class Flag : UserControl
    {
        #region Properties

        public static readonly StyledProperty<int> NumberProperty = AvaloniaProperty.Register<Flag, int>(nameof(Number));

        public static readonly StyledProperty<UInt32> FlagsProperty = AvaloniaProperty.Register<Flag, UInt32>(nameof(Flags));

        /// <summary>
        /// Read-only direct property backed by the status field, so only the private setter can
        /// change it.
        /// </summary>
        public static readonly DirectProperty<Flag, Brush> StatusProperty = AvaloniaProperty.RegisterDirect<Flag, Brush>("Status", o => o.Status);

        /// <summary>
        /// Starts as the same gray used for out-of-range numbers, until Number or Flags changes.
        /// </summary>
        private Brush status = new SolidColorBrush(Color.FromRgb(120, 120, 120));

        #endregion

        #region Construction

        static Flag()
        {
            AffectsMeasure<Flag>(NumberProperty);
            AffectsMeasure<Flag>(FlagsProperty);
        }

        public Flag()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        public int Number
        {
            get { return GetValue(NumberProperty); }
            set { SetValue(NumberProperty, value); }
        }

        public UInt32 Flags
        {
            get { return GetValue(FlagsProperty); }
            set { SetValue(FlagsProperty, value); }
        }

        public Brush Status
        {
            get { return status; }
            private set
            {
                if (SetAndRaise(StatusProperty, ref status, value))
                    InvalidateVisual();
            }
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);

            if (change.Property == NumberProperty ||
                change.Property == FlagsProperty)
            {
                UpdateStatus();
            }
        }

        private void UpdateStatus()
        {
            // Number is 1-based: Number 1 tests bit 0 and Number 32 tests bit 31.
            int index = Number - 1;

            if (index < 0 || index > 31)
            {
                Status = new SolidColorBrush(Color.FromRgb(120, 120, 120));
                return;
            }

            // Example: Flags 5, Number 3 gives index 2, and 5 & 4 = 4, so the bit is set.
            bool flag = ((int)Flags & (1 << index)) != 0;
            Status = new SolidColorBrush(flag ? Color.FromRgb(244, 58, 61) : Color.FromRgb(70, 224, 70));
        }

        #endregion
    }
}
