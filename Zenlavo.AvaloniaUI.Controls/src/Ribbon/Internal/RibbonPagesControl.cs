/*
 * Fills the ribbon's header row. The constructor builds the application button for the owning
 * RibbonControl. OnApplyTemplate puts that button and the ribbon's page header toolbar into the
 * template's presenters. The container overrides wrap non-page items in generated RibbonPage
 * containers, give every page the ribbon when prepared and release generated pages when cleared.
 * UpdateApplicationButton copies the ribbon's values once rather than binding them, so it must run
 * again whenever those values change.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    /// <summary>
    /// The row of page headers of a RibbonControl: the application button, the pages (RibbonPage
    /// items, or pages generated for the items of PagesSource) and the page header toolbar.
    /// Template parts: PART_ApplicationButtonPresenter and PART_PageHeaderItemsPresenter.
    /// </summary>
    public class RibbonPagesControl : ItemsControl {
        /// <summary>
        /// The setter registered here does nothing, so setting the value through the property
        /// system has no effect; only the internal setter changes it.
        /// </summary>
        public static readonly DirectProperty<RibbonPagesControl, RibbonCommandLayout> RibbonCommandLayoutProperty =
            RibbonControl.CommandLayoutProperty.AddOwner<RibbonPagesControl>(
                g => g.RibbonCommandLayout,
                (g, value) => { },
                RibbonCommandLayout.Classic);

        RibbonCommandLayout ribbonCommandLayout;

        static RibbonPagesControl() {
            // A layout change triggers a new measure pass.
            AffectsMeasure<RibbonPagesControl>(RibbonCommandLayoutProperty);
        }
        public RibbonPagesControl(RibbonControl ribbon) {
            Ribbon = ribbon;
            ApplicationButton = new RibbonApplicationButton { Ribbon = ribbon };
            // Visibility is bound, so it follows later changes on the ribbon, unlike the values
            // copied by UpdateApplicationButton.
            ApplicationButton.Bind(IsVisibleProperty, new Binding(nameof(RibbonControl.IsApplicationButtonVisible)) { Source = ribbon });
            UpdateApplicationButton();
        }
        public RibbonControl Ribbon { get; }
        public RibbonCommandLayout RibbonCommandLayout {
            get => ribbonCommandLayout;
            internal set {
                SetAndRaise(RibbonCommandLayoutProperty, ref ribbonCommandLayout, value);
                // The button gets the value on every set, even when SetAndRaise finds no change.
                ApplicationButton.RibbonCommandLayout = value;
            }
        }
        internal RibbonApplicationButton ApplicationButton { get; }
        internal ContentPresenter PageHeaderItemsPresenter { get; private set; }
        internal ContentPresenter ApplicationButtonPresenter { get; private set; }
        /// <summary>
        /// ItemsPanelRoot, which is null until the template has created the items panel.
        /// </summary>
        internal Panel PanelCore => ItemsPanelRoot;

        /// <summary>
        /// Copies the ribbon's application button settings to the button.
        /// </summary>
        internal void UpdateApplicationButton() {
            ApplicationButton.Header = Ribbon.ApplicationButtonContent;
            ApplicationButton.HeaderTemplate = Ribbon.ApplicationButtonContentTemplate;
            ApplicationButton.Glyph = Ribbon.ApplicationButtonGlyph;
            ApplicationButton.Command = Ribbon.ApplicationButtonCommand;
            ApplicationButton.CommandParameter = Ribbon.ApplicationButtonCommandParameter;
            ApplicationButton.KeyTip = Ribbon.ApplicationButtonKeyTip;
            ApplicationButton.DropDownControl = Ribbon.ApplicationButtonDropDownControl;
        }
        /// <summary>
        /// Brings the newly selected page header into view.
        /// </summary>
        internal void OnSelectedPageChanged(AvaloniaPropertyChangedEventArgs change) {
            var page = change.GetNewValue<RibbonPage>();
            // A null new value, as when nothing is selected, scrolls nothing.
            if(page == null) return;
            int index = IndexFromContainer(page);
            // IndexFromContainer gives -1 for a page that is not one of this control's containers,
            // and no scroll happens then.
            if(index >= 0)
                ScrollIntoView(index);
        }
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            // Frees the button from the old template's presenter so that it can be placed in the
            // new one.
            if(ApplicationButtonPresenter != null)
                ApplicationButtonPresenter.Content = null;
            base.OnApplyTemplate(e);
            ApplicationButtonPresenter = e.NameScope.Find<ContentPresenter>("PART_ApplicationButtonPresenter");
            PageHeaderItemsPresenter = e.NameScope.Find<ContentPresenter>("PART_PageHeaderItemsPresenter");
            // Missing template parts are skipped, leaving that content unshown.
            if(ApplicationButtonPresenter != null)
                ApplicationButtonPresenter.Content = ApplicationButton;
            if(PageHeaderItemsPresenter != null)
                PageHeaderItemsPresenter.Content = Ribbon.PageHeaderItemsToolbar;
        }
        protected override bool NeedsContainerOverride(object item, int index, out object recycleKey) {
            recycleKey = DefaultRecycleKey;
            // RibbonPage items serve as their own containers; every other item gets one, and all
            // share the default recycle key.
            return !(item is RibbonPage);
        }
        /// <summary>
        /// A data item gets the page its data template builds, else a plain RibbonPage.
        /// </summary>
        protected override Control CreateContainerForItemOverride(object item, int index, object recycleKey) {
            IDataTemplate template = this.FindDataTemplate(item, ItemTemplate);
            // A template that builds nothing, or something that is not a RibbonPage, falls back to
            // an empty RibbonPage.
            RibbonPage page = template?.Build(item) as RibbonPage ?? new RibbonPage();
            // Marks pages this control created, so that clearing resets only those.
            page.IsGeneratedContainer = true;
            page.DataContext = item;
            return page;
        }
        protected override void PrepareContainerForItemOverride(Control container, object item, int index) {
            base.PrepareContainerForItemOverride(container, item, index);
            if(container is RibbonPage page)
                page.Ribbon = Ribbon;
        }
        protected override void ClearContainerForItemOverride(Control container) {
            base.ClearContainerForItemOverride(container);
            // Pages declared as items keep their ribbon and content when cleared; only generated
            // pages are reset.
            if(container is RibbonPage page && page.IsGeneratedContainer) {
                page.ClearGeneratedPage();
                page.Ribbon = null;
            }
        }
    }
}
