/*
 * Switch view for PelvizaGS12 whose route values are the bare digits 1–4 instead of
 * letter-prefixed ones.
 */
using System.Collections.ObjectModel;

namespace ObdeTra
{
    public class SPelvizaGS12 : SwitchBase
    {
        public SPelvizaGS12(PelvizaGS12 pelvizaGS12) : base(pelvizaGS12)
        {
            Name = "ПАРНАС-ГС12 (коммутатор)";
            InputOutputs = new ObservableCollection<SwitchInputOutput>()
            {
                new SwitchInputOutput("1","1"),
                new SwitchInputOutput("2","2"),
                new SwitchInputOutput("3","3"),
                new SwitchInputOutput("4","4")
            };
            // Recreated so that each range references these outputs and not the A1–A4 items the
            // base constructor built.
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
