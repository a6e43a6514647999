/*
 * Builds a display row for one configuration object that has validation problems: a logical
 * element, a keyboard element, an access key or a script. Each constructor reads the object's
 * per-property CustomErrorInfo entries and passes them one at a time through UpdateErrorInfo. That
 * method keeps only the error types allowed for that property, appends them to ErrorsList and
 * folds them into a running (type, messages) pair. The result is stored as ErrorMessage, which is
 * the newline-joined texts, and as Error, which pairs the final type with that message. ErrorsList
 * is then re-sorted so that higher ErrorType values come first, and GetErrors and HasErrors expose
 * that same list through INotifyDataErrorInfo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommunityToolkit.Mvvm.ComponentModel;
using DevExpress.XtraEditors.DXErrorProvider;
using Avalonia.Media;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Common.UI;
using TallaRen.Vesta.Common.UI.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.Models;

namespace TallaRen.Vesta.Configurator.Models
{
    public class ErrorElement : ObservableObject, ISvgImage, IAddress, INotifyDataErrorInfo
    {
        public string Name { get; }
        public string ElementId { get; }
        public string ParentElementId { get; }

        public string ErrorMessage { get; }
        public List<CustomErrorInfo> ErrorsList { get; }
        public (ErrorType, string) Error { get; }
        public bool IsIgnoreWarning { get; }
        /// <summary>
        /// Backing field for Check; it stays false on rows whose Error type is Critical, because
        /// the setter refuses every change for them.
        /// </summary>
        private bool check;

        public bool Check
        {
            get => check;
            set
            {
                if (Error.Item1 == ErrorType.Critical)
                    return;
                SetProperty(ref check, value);
            }
        }

        /// <summary>
        /// True only for the CheckErrorElement subclass and only when the type is neither User1 nor
        /// Critical, so Warning or None rows of that subclass can be toggled.
        /// </summary>
        public bool Enabled => this is CheckErrorElement 
                               && Error.Item1 is not ErrorType.User1 && Error.Item1 is not ErrorType.Critical;
        
        public bool Visibility => this is CheckErrorElement;
        
        public string? AddressString { get; set; }
        public int? AddressPriority { get; }

        /// <summary>
        /// Only the Name property gets an error here: Warning maps to the warning text, Critical
        /// and User1 share the critical text, and any other type copies the type with an empty
        /// text.
        /// </summary>
        public void GetPropertyError(string propertyName, ErrorInfo info)
        {
            if (propertyName == nameof(Name))
            {
                info.ErrorType = Error.Item1;
                info.ErrorText = Error.Item1 switch
                {
                    ErrorType.Warning => ResManager.WarningError,
                    ErrorType.Critical or ErrorType.User1 => ResManager.CriticalError,
                    _ => string.Empty
                };
            }
        }

        public ErrorElement(LogicalElement element)
        {
            Name = element.Name;
            ElementId = element.ElementGuid.ToString();
            ParentElementId = element.ParentGuid?.ToString() ?? string.Empty;
        
            Svg = element.Svg;
            AddressString = element.AddressString;
            AddressPriority = element.AddressPriority;
            ErrorsList = [];

            // Row-level errors are collected only for rays and groups; if the element has neither
            // and also no Device, Error and ErrorMessage keep their default values.
            if (element.Ray != null || element.Group != null)
            {
                var errorConditions = new List<ErrorType>
                {
                    ErrorType.Critical,
                    ErrorType.Warning,
                    ErrorType.User1
                };
                
                var error = (ErrorType.None, new List<string>());
                error = UpdateErrorInfo(error, element.Errors[nameof(element.Name)], errorConditions);
                
                var addrErrorConditions = new List<ErrorType>
                {
                    ErrorType.Critical,
                    ErrorType.Warning
                };
                
                // Address entries accept only Critical and Warning, so a User1 entry on
                // AddressString is not listed, unlike one on Name.
                error = UpdateErrorInfo(error, element.Errors[nameof(element.AddressString)], addrErrorConditions);

                ErrorMessage = string.Join(Environment.NewLine, error.Item2);
                Error = (error.Item1, ErrorMessage);
            }

            // OrderBy followed by Reverse gives descending ErrorType, and because OrderBy is
            // stable, entries of equal type end up in reverse insertion order.
            ErrorsList = ErrorsList.OrderBy(error => error.ErrorType).Reverse().ToList();

            // ErrorsList keeps any ray or group entries already added, but when a device exists
            // ErrorMessage and Error are rebuilt from the device result alone.
            if (element.Device == null)
                return;

            var deviceError = GetDeviceErrorText(element.Device);

            // A child element's own Name errors are merged into the device result with the same
            // three accepted types.
            if (element.Parent != null)
            {
                var panelErrorConditions = new List<ErrorType>
                {
                    ErrorType.Critical,
                    ErrorType.Warning,
                    ErrorType.User1
                };
                
                deviceError = UpdateErrorInfo(deviceError, element.Errors[nameof(element.Name)], panelErrorConditions);
            }
            else
            {
                if (element.Device is Panel panel)
                {
                    var errorConsumption = panel.ConsumptionCount;
                    // Worked example: a panel with ConsumptionCount 300 has its consumption
                    // message rewritten and gains a Warning entry formatted with 300; at 250 or
                    // below nothing in this block runs.
                    if (panel.ConsumptionCount > 250)
                    {
                        // This writes into the panel's own Name entry, and since the panel is
                        // element.Device, the IsIgnoreWarning check below reads this same panel's
                        // Name entry.
                        if (panel.Errors[nameof(element.Name)].ErrorType < ErrorType.Warning)
                            panel.Errors[nameof(element.Name)].ErrorType = ErrorType.Warning;
                        // The row type is raised to at least Warning here; an existing Critical
                        // or User1 stays, and the check below can raise it again.
                        if (deviceError.Item1 < ErrorType.Warning)
                            deviceError.Item1 = ErrorType.Warning;
                        // Every message containing the plain consumption warning text has that
                        // text replaced by the formatted version carrying the count.
                        deviceError.Item2 = deviceError.Item2.Select(m => m.Replace(ResManager.ConsumptionWarning,
                            string.Format(ResManager.ConsumptionCheckWarning, errorConsumption))).ToList();
                        ErrorsList.Add(new CustomErrorInfo(string.Format(ResManager.ConsumptionCheckWarning, errorConsumption), ErrorType.Warning));
                    }
                    
                }
                
                // For a top-level element, any Name error type in the enum range Warning through
                // User1 overwrites the device type outright instead of escalating it, and also
                // adds the panel error text.
                if (element.Errors[nameof(element.Name)].ErrorType is >= ErrorType.Warning and <= ErrorType.User1)
                {
                    deviceError.Item1 = element.Errors[nameof(element.Name)].ErrorType;
                    deviceError.Item2.Add(ResManager.ErrorPanel);
                    ErrorsList.Add(new CustomErrorInfo(ResManager.ErrorPanel, element.Errors[nameof(element.Name)].ErrorType));
                    // Set only in this branch: true when the element's Name error is Warning but
                    // the device's own Name error is not. For example, element Warning with device
                    // None gives true, while element Warning with device Warning gives false.
                    IsIgnoreWarning = element.Errors[nameof(element.Name)].ErrorType == ErrorType.Warning
                                       && element.Device.Errors[nameof(element.Name)].ErrorType != ErrorType.Warning;
                }
            }

            ErrorsList = ErrorsList.OrderBy(error => error.ErrorType).Reverse().ToList();
            ErrorMessage = string.Join(Environment.NewLine, deviceError.Item2);
            Error = (deviceError.Item1, ErrorMessage);
        }

        /// <summary>
        /// A Keyboard row takes its name and address from the keyboard's device and combines the
        /// device errors with the element's Name and Address errors. Any other keyboard element
        /// uses its own name and only Critical or Warning Name errors.
        /// </summary>
        public ErrorElement(KeyboardElement element)
        {
            ElementId = element.ElementGuid.ToString();
            ParentElementId = element.ParentElementId;
            // Falls back to the keyboard icon when the element does not implement ISvgImage or its
            // Svg is null.
            Svg = (element as ISvgImage)?.Svg ?? TallaRen.Vesta.Common.UI.Icons.Element.Keyboard;
            ErrorsList = [];
            
            var keyboard = element as Keyboard;

            if (keyboard != null)
            {
                Name = keyboard.Device.Name;
                AddressString = keyboard.Device.AddressString;
                AddressPriority = keyboard.Device.AddressPriority;
                var deviceError = GetDeviceErrorText(keyboard.Device);
                var errorConditions = new List<ErrorType>
                {
                    ErrorType.Critical,
                    ErrorType.Warning,
                    ErrorType.User1
                };
                
                deviceError = UpdateErrorInfo(deviceError, element.Errors[nameof(element.Name)], errorConditions);
                ErrorMessage = string.Join(Environment.NewLine, deviceError.Item2);
                
                // ErrorMessage is rejoined after this second merge, so it ends up holding the
                // texts from the device, Name and Address entries.
                deviceError = UpdateErrorInfo(deviceError, element.Errors[nameof(element.Address)], errorConditions);
                ErrorMessage = string.Join(Environment.NewLine, deviceError.Item2);
                
                ErrorsList = ErrorsList.OrderBy(error => error.ErrorType).Reverse().ToList();
                Error = (deviceError.Item1, ErrorMessage);
            }
            else
            {
                Name = element.Name;
                var errorConditions = new List<ErrorType>
                {
                    ErrorType.Critical,
                    ErrorType.Warning
                };
                var error = UpdateErrorInfo((ErrorType.None, new List<string>()), element.Errors[nameof(element.Name)], errorConditions);
                ErrorsList = ErrorsList.OrderBy(error => error.ErrorType).Reverse().ToList();
                ErrorMessage = string.Join(Environment.NewLine, error.Item2);
                Error = (error.Item1, ErrorMessage);
            }
        }

        public ErrorElement(AccessKey key)
        {
            Name = key.Code;
            ElementId = key.ElementGuid.ToString();
            Svg = key.Svg;

            ErrorsList = [];

            var errorConditions = new List<ErrorType>
            {
                ErrorType.Critical
            };
            
            // Starting the fold at Critical with only Critical accepted means Error.Item1 is
            // Critical even when none of the nine checked properties has an error, so Check can
            // never be set and Enabled is false for access keys.
            var error = (ErrorType.Critical, new List<string>());
            error = UpdateErrorInfo(error, key.Errors[nameof(key.Code)], errorConditions);
            error = UpdateErrorInfo(error, key.Errors[nameof(key.Name)], errorConditions);
            error = UpdateErrorInfo(error, key.Errors[nameof(key.EntriesLogicalElementsList)], errorConditions);
            error = UpdateErrorInfo(error, key.Errors[nameof(key.ExitsLogicalElementsList)], errorConditions);
            error = UpdateErrorInfo(error, key.Errors[nameof(key.RaysLogicalElementsList)], errorConditions);
            error = UpdateErrorInfo(error, key.Errors[nameof(key.GroupsLogicalElementsList)], errorConditions);
            error = UpdateErrorInfo(error, key.Errors[nameof(key.KeyboardsList)], errorConditions);
            error = UpdateErrorInfo(error, key.Errors[nameof(key.PanelsList)], errorConditions);
            error = UpdateErrorInfo(error, key.Errors[nameof(key.KeysList)], errorConditions);

            ErrorsList = ErrorsList.OrderBy(error => error.ErrorType).Reverse().ToList();
            ErrorMessage = string.Join(Environment.NewLine, error.Item2);
            Error = (error.Item1, ErrorMessage);
        }

        public ErrorElement(Script script)
        {
            Name = script.Name;
            ElementId = script.ElementGuid.ToString();
            Svg = script.Svg;
            // Every script error is taken unfiltered and in stored order, without the sort the
            // other constructors apply, and the type is fixed at Critical.
            ErrorsList = script.Errors.Values.ToList();
            ErrorMessage = string.Join(Environment.NewLine, ErrorsList.Select(it => it.ErrorText));
            Error = (ErrorType.Critical, ErrorMessage);
        }

        /// <summary>
        /// Folds the device's SerialNumber, AddressString and Name entries in that order, looked up
        /// by string key. For example, serial Warning then address Critical gives Critical, while
        /// serial Critical then name Warning stays Critical.
        /// </summary>
        private (ErrorType, List<string>) GetDeviceErrorText(Entity device)
        {
            var deviceError = new List<string>();
            var error = device.Errors["SerialNumber"];
            var errorConditions = new List<ErrorType>
            {
                ErrorType.Critical,
                ErrorType.Warning,
                ErrorType.User1
            };
            
            var deviceErrorType = ErrorType.None;
            (   deviceErrorType, deviceError)
                = UpdateErrorInfo((deviceErrorType, deviceError), error, errorConditions);

            error = device.Errors["AddressString"];
            errorConditions = new List<ErrorType>
            {
                ErrorType.Critical,
                ErrorType.Warning
            };
            (  deviceErrorType, deviceError)
                = UpdateErrorInfo((deviceErrorType, deviceError), error, errorConditions);

            error = device.Errors["Name"];
            errorConditions = new List<ErrorType>
            {
                ErrorType.Warning,
                ErrorType.Critical,
                ErrorType.User1
            };
            (   deviceErrorType, deviceError)
                = UpdateErrorInfo((deviceErrorType, deviceError), error, errorConditions);

            return (deviceErrorType, deviceError);
        }

        /// <summary>
        /// A matching entry is appended to ErrorsList and its text to the tuple's list, which the
        /// caller shares by reference. The type change lives only in the returned tuple copy, so
        /// callers must reassign the result.
        /// </summary>
        private (ErrorType, List<string>) UpdateErrorInfo((ErrorType, List<string>) error,
            CustomErrorInfo info, IEnumerable<ErrorType> errorConditions)
        {
            if (!errorConditions.Contains(info.ErrorType))
                return error;

            ErrorsList.Add(info);
            // Critical and User1 are sticky: once reached, later entries cannot change the type.
            // Otherwise the newest matching entry sets it, so Warning followed by Critical gives
            // Critical.
            error.Item1 = error.Item1 is ErrorType.Critical or ErrorType.User1 ? error.Item1 : info.ErrorType;
            error.Item2.Add(info.ErrorText);
            return error;
        }
        
        /// <summary>
        /// The property name is ignored, so every property reports the whole list.
        /// </summary>
        public IEnumerable GetErrors(string? propertyName) => ErrorsList;

        public bool HasErrors => ErrorsList.Any();
        
        public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;
        
        public Avalonia.Media.IImage Svg { get; }
    }
}
