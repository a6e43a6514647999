/*
 * Two switch views over the PelvizaCom2x4 device type. The A variant keeps the base A1–A4 routes,
 * while the B variant replaces them with B1–B4 route values.
 */
using System.Collections.ObjectModel;

namespace ObdeTra
{
    public class SPelvizaCom2x4A : SwitchBase
    {
        public SPelvizaCom2x4A(PelvizaCom2x4 device)
            : base(device)
        {
            Name = "ПАРНАС-НЧ";
        }
    }

    public class SPelvizaCom2x4B : SwitchBase
    {
        public SPelvizaCom2x4B(PelvizaCom2x4 device)
            : base(device)
        {
            Name = "ПАРНАС-COM(B)";
            InputOutputs = new ObservableCollection<SwitchInputOutput>()
            {
                new SwitchInputOutput("1","B1"),
                new SwitchInputOutput("2","B2"),
                new SwitchInputOutput("3","B3"),
                new SwitchInputOutput("4","B4")
            };
            // Rebuilt because the ranges made in the base constructor still reference the
            // discarded A outputs. Each range must hold an item from the current InputOutputs so
            // that import matching and display work.
            Ranges = new ObservableCollection<RangeAutoModeSwitchViewModel>()
            {
                new RangeAutoModeSwitchViewModel(InputOutputs[0]),
                new RangeAutoModeSwitchViewModel(InputOutputs[1]),
                new RangeAutoModeSwitchViewModel(InputOutputs[2]),
                new RangeAutoModeSwitchViewModel(InputOutputs[3])
            };
        }
    }
}
