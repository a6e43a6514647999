/*
 * Attached properties let XAML send any routed event on an Interactive element to an ICommand.
 * Setting RoutedEvent is the trigger: the static constructor subscribes to its changes, and the
 * change handler moves one shared handler from the old event to the new one. When that event
 * fires, the handler reads the element's other attached values to pick the command and its
 * parameter. It then executes the command only if CanExecute allows it.
 */
using Avalonia;
using Avalonia.Interactivity;
using System;
using System.Windows.Input;
namespace Zenlavo.AvaloniaUI.Controls.Utils
{
    public class EventToCommandHelper : AvaloniaObject
    {
        public static readonly AttachedProperty<RoutedEvent> RoutedEventProperty = AvaloniaProperty.RegisterAttached<EventToCommandHelper, Interactive, RoutedEvent>("RoutedEvent");

        public static readonly AttachedProperty<ICommand> CommandProperty = AvaloniaProperty.RegisterAttached<EventToCommandHelper, Interactive, ICommand>("Command");

        public static readonly AttachedProperty<object> CommandParameterProperty = AvaloniaProperty.RegisterAttached<EventToCommandHelper, Interactive, object>("CommandParameter");

        public static readonly AttachedProperty<bool?> PassEventArgsToCommandProperty = AvaloniaProperty.RegisterAttached<EventToCommandHelper, Interactive, bool?>("PassEventArgsToCommand");

        public static readonly AttachedProperty<IEventArgsConverter> EventArgsConverterProperty = AvaloniaProperty.RegisterAttached<EventToCommandHelper, Interactive, IEventArgsConverter>("EventArgsConverter");


        /// <summary>
        /// Runs before any static member is first used, so the subscription exists before any
        /// RoutedEvent value can be set through RoutedEventProperty.
        /// </summary>
        static EventToCommandHelper()
        {
            RoutedEventProperty.Changed.Subscribe(x => OnRoutedEventChanged(x));
        }
        public static void SetRoutedEvent(Interactive interactive, RoutedEvent routedEvent)
        {
            interactive.SetValue(RoutedEventProperty, routedEvent);
        }

        public static RoutedEvent GetRoutedEvent(Interactive interactive)
        {
            return interactive.GetValue(RoutedEventProperty);
        }

        public static void SetCommand(Interactive interactive, ICommand command)
        {
            interactive.SetValue(CommandProperty, command);
        }

        public static ICommand GetCommand(Interactive interactive)
        {
            return interactive.GetValue(CommandProperty);
        }

        public static void SetCommandParameter(Interactive interactive, object commandParameter)
        {
            interactive.SetValue(CommandParameterProperty, commandParameter);
        }

        public static object GetCommandParameter(Interactive interactive)
        {
            return interactive.GetValue(CommandParameterProperty);
        }

        public static void SetPassEventArgsToCommand(Interactive interactive, bool? value)
        {
            interactive.SetValue(PassEventArgsToCommandProperty, value);
        }

        public static bool? GetPassEventArgsToCommand(Interactive interactive)
        {
            return interactive.GetValue(PassEventArgsToCommandProperty);
        }

        public static void SetEventArgsConverter(Interactive interactive, IEventArgsConverter value)
        {
            interactive.SetValue(EventArgsConverterProperty, value);
        }

        public static IEventArgsConverter GetEventArgsConverter(Interactive interactive)
        {
            return interactive.GetValue(EventArgsConverterProperty);
        }

        private static void OnRoutedEventChanged(AvaloniaPropertyChangedEventArgs<RoutedEvent> e)
        {
            var interactive = e.Sender as Interactive;
            if (interactive == null) return;

            // The handler is detached from the previous event first, so switching RoutedEvent from
            // one event to another leaves a single subscription. A null on either side means there
            // is nothing to remove or add.
            if (e.OldValue.Value != null)
                interactive.RemoveHandler(e.OldValue.Value, OnEventRaised);

            if (e.NewValue.Value != null)
                interactive.AddHandler(e.NewValue.Value, OnEventRaised);
        }

        private static void OnEventRaised(object? sender, RoutedEventArgs e)
        {
            var interactive = sender as Interactive;
            if (interactive == null) return;

            ICommand command = GetCommand(interactive);
            if (command == null) return;
            var cmdParameter = GetCommandParameter(interactive);
            // A non-null CommandParameter wins outright; event args are only considered when it is
            // null.
            if (cmdParameter == null)
            {
                var passEventsToCommand = GetPassEventArgsToCommand(interactive);
                var converter = GetEventArgsConverter(interactive);
                // PassEventArgsToCommand decides when it is set, and having a converter decides
                // when it is left null. With the flag null and a converter set, the converter
                // output is passed. With the flag true and no converter, the raw RoutedEventArgs
                // is passed. With the flag false, the parameter stays null even if a converter is
                // set.
                var canConvert = passEventsToCommand ?? converter != null;
                if (canConvert)
                {
                    cmdParameter = converter != null ? converter.Convert(interactive, e) : e;
                }
            }

            // The same parameter goes to CanExecute and Execute, so a command that rejects it is
            // skipped without any error.
            if (command.CanExecute(cmdParameter))
            {
                command.Execute(cmdParameter);
            }
        }
    }
}
