/*
 * Implements commands that wrap delegates. The plain DelegateCommand ignores its parameter, while
 * DelegateCommand<T> converts the untyped ICommand parameter to T before calling the typed
 * CanExecute and Execute. Both check CanExecute inside Execute. They raise CanExecuteChanged only
 * when NotifyCanExecuteChanged is called.
 */
using System;

namespace Zenlavo.Common.Contracts.Internal.Mvvm {
    /// <summary>
    /// Runs an action; canExecute (when given) decides whether it may run.
    /// </summary>
    public class DelegateCommand : IDelegateCommand {
        readonly Action execute;
        readonly Func<bool> canExecute;

        public DelegateCommand(Action execute, Func<bool> canExecute = null) {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Without a canExecute delegate the command can always run; the parameter is ignored.
        /// </summary>
        public bool CanExecute(object parameter) => canExecute == null || canExecute();
        public void Execute(object parameter) {
            // Calling Execute while CanExecute is false does nothing, so callers need not check
            // first.
            if(CanExecute(parameter))
                execute();
        }
        public void NotifyCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Runs an action with the command parameter; a null parameter is passed as default(T).
    /// </summary>
    public class DelegateCommand<T> : IDelegateCommand<T> {
        readonly Action<T> execute;
        readonly Func<T, bool> canExecute;

        public DelegateCommand(Action<T> execute, Func<T, bool> canExecute = null) {
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(T parameter) => canExecute == null || canExecute(parameter);
        public void Execute(T parameter) {
            if(CanExecute(parameter))
                execute(parameter);
        }
        /// <summary>
        /// The ICommand members go through ToArgument, so markup parameters reach the typed
        /// delegates already converted.
        /// </summary>
        bool System.Windows.Input.ICommand.CanExecute(object parameter) => CanExecute(ToArgument(parameter));
        void System.Windows.Input.ICommand.Execute(object parameter) => Execute(ToArgument(parameter));
        public void NotifyCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// A value already of type T passes unchanged; null gives default(T), for example 0 for int
        /// and null for int?.
        /// </summary>
        static T ToArgument(object parameter) {
            if(parameter is T value)
                return value;
            if(parameter == null)
                return default;
            // Command parameters written in markup arrive as strings ("True", an enum name).
            Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            // Enum.Parse takes the member name, as in "Left"; a name that does not exist throws.
            if(parameter is string text && type.IsEnum)
                return (T)Enum.Parse(type, text);
            // Other values go through Convert.ChangeType with the invariant culture, so "1.5"
            // parses with a dot for double and "True" gives true for bool; a value that cannot be
            // converted throws.
            return (T)Convert.ChangeType(parameter, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
