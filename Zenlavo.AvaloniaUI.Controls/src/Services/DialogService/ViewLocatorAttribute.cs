/*
 * Names the view type created for a marked view model and the window style classes,
 * "DefaultDialogWindow" unless set.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Services.DialogService {
    [AttributeUsage(AttributeTargets.Class)]
    public class ViewLocatorAttribute : Attribute {
        public Type ViewType { get; }
        public string StyleClasses { get; set; } = "DefaultDialogWindow";

        public ViewLocatorAttribute(Type viewType) {
            ViewType = viewType;
        }
    }
}
