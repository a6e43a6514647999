/*
 * Two observable holders, each pairing a delegate with an IsEnabled flag that starts false. One
 * holds a filter predicate over an int, the other a cell click action taking two strings. Neither
 * calls its delegate itself.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;
using System.CodeDom.Compiler;

namespace SyvaRa
{
    public partial class CustomFilterViewModel : ObservableObject
    {
        public CustomFilterViewModel(Func<int, bool> func)
        {
            FuncFilter = func;
        }

        [ObservableProperty]
        private Func<int, bool> funcFilter;

        [ObservableProperty]
        private bool isEnabled;
    }

    public partial class CustomCellClick : ObservableObject
    {
        public CustomCellClick(Action<string, string> func)
        {
            Func = func;
        }

        [ObservableProperty]
        private Action<string, string> func;

        [ObservableProperty]
        private bool isEnabled;
    }
}
