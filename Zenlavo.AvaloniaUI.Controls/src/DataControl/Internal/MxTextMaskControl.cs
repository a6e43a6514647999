/*
 * A report text control whose MakeCreator chooses how the text for each row is produced. If
 * Expression converts to at least one format entry, it returns a mask-based creator when both a
 * mask and a mask type are set, and a display-format creator otherwise. With no expression or no
 * entries it returns a plain RemTextCreator. The nested mask creator turns each row's field value
 * into text through the mask's display function, unless a custom display text takes its place.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Editors.Masks;
using Zenlavo.AvaloniaUI.Controls.Editors.Masks.Internal;
using Zenlavo.AvaloniaUI.Controls.Internal;
using Zenlavo.DocumentProcessing.Pagination.RemObjects;
using Zenlavo.DocumentProcessing.Reports.Configuration;
using Zenlavo.DocumentProcessing.Reports.Controls;
using Zenlavo.DocumentProcessing.Reports.Events;
using Zenlavo.DocumentProcessing.Reports.Internal;
using Zenlavo.Drawing;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Internal {
     public class MxTextMaskControl : MxTextControl {
          public string Mask { get; set; }
          public MaskType MaskType { get; set; }
          public string DisplayFormatString { get; set; }

          protected override RemTextCreator MakeCreator() {
               if (!String.IsNullOrEmpty(Expression)) {
                    string[] format;
                    // Only the first entry of the converted format is used. It is passed to the
                    // creator as the property name.
                    ExpressionHelper.ConvertToFormat(Expression, out format);
                    if (format.Length > 0) {
                         if (!String.IsNullOrEmpty(Mask) && MaskType != MaskType.None) {
                              return new RemMaskCreatorProperty(CreateDisplayTextGetter(Mask, MaskType), format[0], RaiseCustomDisplayText);
                         }
                         return new RemFormatCreatorProperty(DisplayFormatString, format[0], RaiseCustomDisplayText);
                    }
               }
               return new RemTextCreator();
          }

          /// <summary>
          /// Only Numeric and DateTime masks are built. Any other mask type throws
          /// NotImplementedException, so MakeCreator fails for those types when a mask is set.
          /// </summary>
          IDisplayTextGetter CreateDisplayTextGetter(string mask, MaskType maskType) {
               IDisplayTextGetter getter;
               switch (maskType) {
                    case MaskType.Numeric:
                         getter = new NumericMask(new NumericMaskCreationArgs(mask, null, true));
                         break;
                    case MaskType.DateTime:
                         getter = new DateTimeMask(new DateTimeMaskCreationArgs(mask, null, true));
                         break;
                    default:
                         throw new NotImplementedException();

               }
               return getter;
          }

          class RemMaskCreatorProperty : RemTextCreatorProperty {
               /// <summary>
               /// Built once in the constructor from the mask's getter and reused for every row.
               /// </summary>
               readonly Func<object, string> displayFunc;

               public RemMaskCreatorProperty(IDisplayTextGetter getter, string propName, Action<DisplayTextEventArgs> invoke = null) : base(propName, invoke) {
                    this.displayFunc = getter.GetGetDisplayTextFunc();
               }

               /// <summary>
               /// Resolves the text in this order. A custom display text comes first. Next is the
               /// row's property value, formatted by the mask function, or by ToString when there
               /// is no function. The text passed in is used only when the property cannot be read.
               /// </summary>
               public override RemTextObject Create(object dataRow, string text) {
                    string customText = GetCustomDisplayText(dataRow);
                    if (customText == null) {
                         object value;
                         if (TryGetPropertyValue(dataRow, out value))
                              customText = displayFunc != null ? displayFunc(value) : value.ToString();
                         else
                              customText = text;
                    }
                    return new RemTextObject { Text = customText };
               }

          }
     }
}
