/*
 * Registers two data templates on the control so that logic-operator and action script elements
 * get their own visuals. Action rows are built with a context that hands the builder this
 * control's name scope. The static helpers call the matching template builders with no context and
 * cast each result to Control.
 */
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Media;
using Avalonia.Threading;
using TallaRen.Vesta.Configurator.ViewModels;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

public sealed partial class ScriptGridUserControl : UserControl
{
   public ScriptGridUserControl()
   {
      InitializeComponent();
      // Operators show their conditions and nested operators with the add/change/remove buttons;
      // actions show the action row.
      DataTemplates.Add(new FuncDataTemplate<LogicOperatorScriptElement>((_, _) => BuildScriptOperatorElement()));
      // A fresh context wrapping this control is made each time the template builds an action row.
      DataTemplates.Add(new FuncDataTemplate<ActionScriptElement>((_, _) => (Control)TemplateBuilders.BuildActionRow(new PageContext(this))));
   }

   /// <summary>What the row builders ask of the XAML context: the page's name scope, for their ElementName="Scripts" bindings.</summary>
   private sealed class PageContext(ScriptGridUserControl page) : System.ComponentModel.ITypeDescriptorContext
   {
      /// <summary>
      /// Only name-scope requests are answered; any other service type gets null.
      /// </summary>
      public object? GetService(Type serviceType) => serviceType == typeof(INameScope) ? NameScope.GetNameScope(page) : null;
      public System.ComponentModel.IContainer? Container => null;
      public object? Instance => page;
      public System.ComponentModel.PropertyDescriptor? PropertyDescriptor => null;
      public void OnComponentChanged() { }
      /// <summary>
      /// Returning true lets a change go ahead, and the change notification does nothing.
      /// </summary>
      public bool OnComponentChanging() => true;
   }

   /// <summary>
   /// These builders get a null context, so no name scope reaches them; a result that isn't a
   /// Control makes the cast throw.
   /// </summary>
   private static Control BuildScriptElement() => (Control)TemplateBuilders.BuildElementPresenter(null);
   private static Control BuildAddConditionIcon() => (Control)TemplateBuilders.BuildAddImage(null);
   private static Control BuildAddLogicOperatorIcon() => (Control)TemplateBuilders.BuildAddFileImage(null);
   private static Control BuildRemoveIcon() => (Control)TemplateBuilders.BuildRemoveImage(null);
}
