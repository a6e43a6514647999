/*
 * Collects one validation message for a property from three sources in priority order: the
 * validation attributes checked against the proposed value, then the item's IDataErrorInfo
 * indexer, then its INotifyDataErrorInfo errors. The ?? chain stops at the first source that
 * returns text, so later sources are not queried. Attribute lists come from a PropertyDescriptor
 * through GetValidationAttributes and are then passed into GetDataError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace Zenlavo.AvaloniaUI.Editors.InplaceEditing {
    public class DataValidationHelper {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static ValidationInfo? GetDataError(object item, string propertyName, IList<ValidationAttribute> validationAttributes, object value) {
            // Only the attribute check sees the proposed value; the two interface checks read the
            // item's current state, so their errors surface only when every attribute passes.
            return GetValidationAttributesError(item, propertyName, validationAttributes, value)
                   ?? GetDataErrorInfoErrorText(propertyName, item)
                   ?? GetNotifyDataErrorInfoErrorText(propertyName, item);
        }
        /// <summary>
        /// Joins several messages into one text, so two messages "A" and "B" become "A B".
        /// </summary>
        public static readonly string ErrorSeparator = " ";
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static ValidationInfo? GetDataErrorInfoErrorText(string propertyName, object item) {
            IDataErrorInfo? dataErrorInfo = item as IDataErrorInfo;
            if (dataErrorInfo != null) {
                var errorText = dataErrorInfo[propertyName];
                // A null or empty indexer result counts as no error and lets the
                // INotifyDataErrorInfo check run.
                if (!string.IsNullOrEmpty(errorText))
                    return new ValidationInfo(errorText);
            }
            return null;
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        static ValidationInfo? GetNotifyDataErrorInfoErrorText(string propertyName, object item) {
            INotifyDataErrorInfo? notifyDataErrorInfo = item as INotifyDataErrorInfo;
            // HasErrors is tested first, so GetErrors is never called on an item that reports no
            // errors at all.
            if (notifyDataErrorInfo != null && notifyDataErrorInfo.HasErrors) {
                var errors = notifyDataErrorInfo.GetErrors(propertyName);
                if (errors != null) {
                    // string.Join turns each error object into text with ToString; an empty
                    // sequence gives an empty string, which falls through to null.
                    string errorText = string.Join(ErrorSeparator, errors.Cast<object>().ToArray());
                    if (!string.IsNullOrEmpty(errorText))
                        return new ValidationInfo(errorText);
                }
            }
            return null;
        }
        public static ValidationInfo? GetValidationAttributesError(object item, string propertyName, IList<ValidationAttribute> validationAttributes, object value) {
            if (validationAttributes == null || validationAttributes.Count == 0)
                return null;
            StringBuilder stringBuilder = new StringBuilder();
            // One context is shared by all attributes, and it carries the property name and the
            // owning item so attributes can use them in their messages.
            ValidationContext validationContext = new ValidationContext(item) { MemberName = propertyName };
            foreach (ValidationAttribute validationAttribute in validationAttributes) {
                // A null result means the value passed this attribute; failures from every
                // attribute are collected instead of stopping at the first one.
                var validationResult = validationAttribute.GetValidationResult(value, validationContext);
                if (validationResult != null) {
                    // The separator goes only between messages, never before the first.
                    if (stringBuilder.Length > 0)
                        stringBuilder.Append(ErrorSeparator);
                    stringBuilder.Append(validationResult.ErrorMessage);
                }
            }
            if (stringBuilder.Length > 0)
                return new ValidationInfo(stringBuilder.ToString());
            return null;
        }
        /// <summary>
        /// Keeps only the ValidationAttribute instances among the descriptor's attributes; a null
        /// descriptor gives an empty list, which GetValidationAttributesError treats as no error.
        /// </summary>
        public static ReadOnlyCollection<ValidationAttribute> GetValidationAttributes(PropertyDescriptor propertyDescriptor) {
            List<ValidationAttribute> validationAttributes = new List<ValidationAttribute>();
            if (propertyDescriptor != null) {
                foreach (Attribute attribute in propertyDescriptor.Attributes) {
                    ValidationAttribute? validationAttribute = attribute as ValidationAttribute;
                    if (validationAttribute != null)
                        validationAttributes.Add(validationAttribute);
                }
            }
            return validationAttributes.AsReadOnly();
        }
    }
}
