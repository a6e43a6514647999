/*
 * Holds the bindable state of one table button: its text, icon, visibility and an Action. On a
 * toggle button, the generated ClickCommand flips IsChecked; otherwise it runs the Action
 * directly.
 */
using Avalonia.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System;

namespace SyvaRa
{
    public partial class ButtonTableViewModel : ObservableObject
    {
        [ObservableProperty]
        public IImage iconSource;
        [ObservableProperty]
        public string text = "result";
        [ObservableProperty]
        public Action command;
        [ObservableProperty]
        public bool isChecked;
        [ObservableProperty]
        public bool isToggle;
        [ObservableProperty]
        public bool isVisible = true;

        public ButtonTableViewModel(string text, IImage iconSource = null, Action command = null, bool isToggle = false)
        {
            Text = text;
            Command = command;
            IconSource = iconSource;
            IsToggle = isToggle;
        }
        public ButtonTableViewModel() 
        {
        }

        /// <summary>
        /// Runs only when IsChecked actually changes, including when code sets it, so setting the
        /// other value from outside also invokes Command.
        /// </summary>
        partial void OnIsCheckedChanged(bool value)
        {
            Command?.Invoke();
        }

        /// <summary>
        /// For a toggle button, Click flips IsChecked, which invokes Command; otherwise Click
        /// invokes Command directly, so Command runs once per click.
        /// </summary>
        [RelayCommand]
        private void Click()
        {
            if (IsToggle)
                IsChecked = !IsChecked;
            else
                Command?.Invoke();
        }
    }
}
