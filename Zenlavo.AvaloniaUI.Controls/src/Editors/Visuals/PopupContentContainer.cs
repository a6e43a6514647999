/*
 * Passes an IResizeablePopupOwner through to a size grip nested two templates deep. The grip is
 * found in two steps. First, the container's own template supplies the footer. Then the footer's
 * template, once it is applied, supplies the grip, which receives the current Owner. Owner may be
 * set before or after the grip is found, because both paths assign it.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Visuals {
    public class PopupContentContainer : ContentControl {
        const string FooterElementName = "PART_PopupFooter";
        const string SizeGripElementName = "PART_SizeGrip";
        ContentControl popupFooterControl;
        IResizeablePopupOwner owner;
        protected internal PopupContainerSizeGrip PopupContainerSizeGrip { get; private set; }
        protected internal ContentControl PopupFooterControl {
            get {
                return popupFooterControl;
            }
            // Unhooking the previous footer stops a footer from an earlier template from still
            // replacing the grip.
            private set {
                if(PopupFooterControl == value)
                    return;
                if(PopupFooterControl != null)
                    PopupFooterControl.TemplateApplied -= OnPopupFooterControlTemplateApplied;
                popupFooterControl = value;
                if(PopupFooterControl != null)
                    PopupFooterControl.TemplateApplied += OnPopupFooterControlTemplateApplied;
            }
        }
        public IResizeablePopupOwner Owner {
            get { return owner; }
            // If the grip is not found yet, the owner is only stored here and is handed over later
            // in OnPopupFooterControlTemplateApplied.
            set {
                if(Owner == value) return;
                owner = value;
                if(PopupContainerSizeGrip != null)
                    PopupContainerSizeGrip.Owner = owner;
            }
        }
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            PopupFooterControl = e.NameScope.Find<ContentControl>(FooterElementName);
        }
        void OnPopupFooterControlTemplateApplied(object sender, TemplateAppliedEventArgs e) {
            // The grip is looked up in the footer's name scope, not the container's. If it is not
            // found, the property becomes null and the previous grip keeps whatever owner it had.
            PopupContainerSizeGrip = e.NameScope.Find<PopupContainerSizeGrip>(SizeGripElementName);
            if(PopupContainerSizeGrip != null)
                PopupContainerSizeGrip.Owner = Owner;
        }
    }
}
