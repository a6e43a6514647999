/*
 * Presents the body of a message box: the message text, an optional icon and a row of buttons
 * built from a MessageBoxButtons choice. Changing Buttons, DefaultButton or Command rebuilds
 * ButtonSource through UpdateButtons, but only while the control is in the visual tree, and
 * attaching to the tree also rebuilds it. Each rebuild posts a request to the UI dispatcher to
 * focus the default button. All generated buttons share one Command and pass their own
 * MessageBoxResult as its parameter.
 */
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Icons;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Styling;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.Metadata;
using Avalonia.Threading;
using Avalonia.Controls.Templates;
using System.Linq;
using System;
using Avalonia.VisualTree;
using System.Windows.Input;

namespace Zenlavo.AvaloniaUI.Controls.Internal;

public partial class MessageWindowPresenter : UserControl {
   /// <summary>
   /// Reads through to the PartMessageText part, so it only works after the constructor has run
   /// InitializeComponent.
   /// </summary>
   public string SelectedText { get { return PartMessageText.SelectedText; } }

   /// <summary>
   /// Plain data item for one button; GetButtons creates one per result, and ButtonSource holds
   /// them.
   /// </summary>
   private sealed class ButtonDefinition {
      public string Content { get; set; }
      public ICommand Command { get; set; }
      public object CommandParameter { get; set; }
      public bool IsDefault { get; set; }
      public bool IsCancel { get; set; }
   }

   public static readonly DirectProperty<MessageWindowPresenter, MessageBoxIcon> MessageIconProperty =
       AvaloniaProperty.RegisterDirect<MessageWindowPresenter, MessageBoxIcon>(nameof(MessageIcon), o => o.MessageIcon, (o, v) => o.MessageIcon = v);

   public static readonly DirectProperty<MessageWindowPresenter, string> TextProperty =
       AvaloniaProperty.RegisterDirect<MessageWindowPresenter, string>(nameof(Text), o => o.Text, (o, v) => o.Text = v);

   public static readonly DirectProperty<MessageWindowPresenter, MessageBoxButtons> ButtonsProperty =
       AvaloniaProperty.RegisterDirect<MessageWindowPresenter, MessageBoxButtons>(nameof(Buttons), o => o.Buttons, (o, v) => o.Buttons = v);

   /// <summary>
   /// Registered with a getter only, so it is read-only from outside; OnPropertyChanged derives it
   /// from MessageIcon.
   /// </summary>
   public static readonly DirectProperty<MessageWindowPresenter, bool> IsIconVisibleProperty =
       AvaloniaProperty.RegisterDirect<MessageWindowPresenter, bool>(nameof(IsIconVisible), o => o.IsIconVisible);

   public static readonly DirectProperty<MessageWindowPresenter, IEnumerable<object>> ButtonSourceProperty =
       AvaloniaProperty.RegisterDirect<MessageWindowPresenter, IEnumerable<object>>(nameof(ButtonSource), x => x.ButtonSource,
           (x, v) => x.ButtonSource = v);

   public static readonly DirectProperty<MessageWindowPresenter, HorizontalAlignment> ButtonAlignmentProperty =
       AvaloniaProperty.RegisterDirect<MessageWindowPresenter, HorizontalAlignment>(nameof(ButtonAlignment), x => x.ButtonAlignment,
           (x, v) => x.ButtonAlignment = v);

   public static readonly DirectProperty<MessageWindowPresenter, MessageBoxResult> DefaultButtonProperty =
       AvaloniaProperty.RegisterDirect<MessageWindowPresenter, MessageBoxResult>(nameof(DefaultButton), x => x.DefaultButton,
           (x, v) => x.DefaultButton = v);

   public static readonly DirectProperty<MessageWindowPresenter, ICommand> CommandProperty =
       AvaloniaProperty.RegisterDirect<MessageWindowPresenter, ICommand>(nameof(Command), x => x.Command, (x, v) => x.Command = v);

   /// <summary>
   /// Starts as an empty list, so ButtonSource is not null before the first attach.
   /// </summary>
   IEnumerable<object> buttonSource = new List<object>();

   public IEnumerable<object> ButtonSource {
      get => buttonSource;
      internal set => SetAndRaise(ButtonSourceProperty, ref buttonSource, value);
   }

   HorizontalAlignment buttonAlignment;

   public HorizontalAlignment ButtonAlignment {
      get => buttonAlignment;
      internal set => SetAndRaise(ButtonAlignmentProperty, ref buttonAlignment, value);
   }

   MessageBoxResult defaultButton;

   public MessageBoxResult DefaultButton {
      get => defaultButton;
      internal set => SetAndRaise(DefaultButtonProperty, ref defaultButton, value);
   }

   bool mIsIconVisible;

   bool IsIconVisible {
      get => mIsIconVisible;
      set => SetAndRaise(IsIconVisibleProperty, ref mIsIconVisible, value);
   }

   MessageBoxButtons mButtons;

   public MessageBoxButtons Buttons {
      get => mButtons;
      set => SetAndRaise(ButtonsProperty, ref mButtons, value);
   }

   string mText;

   public string Text {
      get => mText;
      set => SetAndRaise(TextProperty, ref mText, value);
   }

   MessageBoxIcon mIcon;

   public MessageBoxIcon MessageIcon {
      get => mIcon;
      set => SetAndRaise(MessageIconProperty, ref mIcon, value);
   }

   ICommand command;

   public ICommand Command {
      get => command;
      set => SetAndRaise(CommandProperty, ref command, value);
   }

   public MessageWindowPresenter() { InitializeComponent(true); }

   protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
      base.OnPropertyChanged(change);
      // For example, MessageBoxIcon.None gives false and any other icon gives true.
      if (change.Property == MessageIconProperty)
         IsIconVisible = MessageIcon != MessageBoxIcon.None;
      if (change.Property == ButtonsProperty || change.Property == DefaultButtonProperty || change.Property == CommandProperty) {
         // Before attaching, changes are only stored, and OnAttachedToVisualTree later builds the
         // buttons once from the latest values.
         if (this.IsAttachedToVisualTree())
            UpdateButtons();
      }

   }

   protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
      base.OnAttachedToVisualTree(e);
      UpdateButtons();
   }

   void UpdateButtons() {
      ButtonSource = GetButtonSource(Buttons, DefaultButton, Command);
      // Deferred so that the buttons for the new ButtonSource exist as visual descendants first.
      // Run synchronously, the search could find the old buttons or none.
      Dispatcher.UIThread.Post(FocusDefaultButton);
   }

   void FocusDefaultButton() {
      // Takes the first descendant Button whose IsDefault is set. If there is none, nothing gets
      // focus.
      var defaultButton = this.GetVisualDescendants().OfType<global::Avalonia.Controls.Button>().FirstOrDefault(x => x.IsDefault);
      (defaultButton as InputElement)?.Focus();
   }

   /// <summary>
   /// Only reorders the arguments for GetButtons.
   /// </summary>
   static IEnumerable<object> GetButtonSource(MessageBoxButtons buttons, MessageBoxResult defaultButton, ICommand command) {
      return GetButtons(defaultButton, command, buttons);
   }

   static IEnumerable<object> GetButtons(MessageBoxResult defaultButton, ICommand command, MessageBoxButtons buttons) {
      // Decides which result is marked IsCancel, which Avalonia triggers on Escape. With Ok alone,
      // the OK button doubles as cancel, while YesNo and AbortRetryIgnore get no cancel button.
      // Any other value throws ArgumentOutOfRangeException during the rebuild.
      bool IsCancel(MessageBoxResult r) {
         switch (buttons) {
            case MessageBoxButtons.Ok:
               return r == MessageBoxResult.OK;
            case MessageBoxButtons.OkCancel:
            case MessageBoxButtons.YesNoCancel:
            case MessageBoxButtons.RetryCancel:
               return r == MessageBoxResult.Cancel;
            case MessageBoxButtons.YesNo:
            case MessageBoxButtons.AbortRetryIgnore:
               return false;
            default:
               throw new ArgumentOutOfRangeException(nameof(buttons), buttons, null);
         }
      }
      var results = buttons.ToMessageBoxResult();
      List<object> list = new List<object>();
      // If there are no results, an empty list is returned and no button is default.
      if (results.Any()) {
         // Falls back to the first entry of results. For example, with YesNo and DefaultButton set
         // to Cancel, Cancel is not among the results, so results[0] becomes the default.
         if (defaultButton == MessageBoxResult.None || !results.Contains(defaultButton)) defaultButton = results[0];
         foreach (var result in results) {
            // CommandParameter carries the result, so the shared command can tell which button was
            // pressed.
            var btn = new ButtonDefinition() {
               Content = Zenlavo.AvaloniaUI.Controls.MxMessageBox.GetButtonContent(result),
               Command = command,
               CommandParameter = result,
               IsDefault = result == defaultButton,
               IsCancel = IsCancel(result)
            };
            list.Add(btn);
         }
      }
      // A new list is returned on every call, so SetAndRaise sees a different reference and raises
      // the change even when the same buttons are rebuilt.
      return list;
   }
}
