/*
 * Holds one client's IP address, UDP port and two timeouts, validating each value as it is set and
 * reporting failures through INotifyDataErrorInfo. Each validated setter drops its old error
 * entry, stores a new message if the value fails, raises ErrorsChanged and then notifies
 * IsNotValidClient. IsNotValidClient stays true while any error exists or IsErrorCopy is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Configurator.Models;

internal sealed class PooClientElement : ObservableObject, INotifyDataErrorInfo
{
    private string? _ipAddress;

    private int _portUDP;

    private int _timeoutMessage;

    private int _timeoutAnswer;
    
    private bool _isErrorCopy;

    public Guid GuidClient { get; set; } = Guid.Empty;

    public PooClientElement()
    {
        PortUDP = 55000;
        TimeoutMessage = 60;
        TimeoutAnswer = 3;
        IsErrorCopy = false;
        IpAddress = "0.0.0.0";
    }

    public bool HasErrors => _errors.Count > 0;

    public event EventHandler<DataErrorsChangedEventArgs>? ErrorsChanged;

    private readonly Dictionary<string, List<string>> _errors = new();

    /// <summary>
    /// Unknown names get a new empty list instead of null. A null name is looked up under the
    /// empty-string key, which no setter writes.
    /// </summary>
    public IEnumerable? GetErrors(string? propertyName)
    {
        if (!_errors.TryGetValue(propertyName ?? string.Empty, out List<string>? value))
        {
            return new List<string>();
        }

        return value;
    }

    public string? IpAddress
    {
        get => _ipAddress;
        set
        {
            // An unchanged value returns early, so no events fire and the existing error state is
            // kept.
            if (_ipAddress == value)
            {
                return;
            }

            _ipAddress = value;
            OnPropertyChanged(nameof(IpAddress));
            OnPropertyChanged(nameof(IpAddress));
            OnPropertyChanged(nameof(IpAddress));
            _errors.Remove(nameof(IpAddress));
            if (value is null 
             || value is "0.0.0.0")
            {
                _errors[nameof(IpAddress)] = ["Недействительный IP - адрес!"];
            }

            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(IpAddress)));
            OnPropertyChanged(nameof(IsNotValidClient));
        }
    }

    public int PortUDP
    {
        get => _portUDP;
        set
        {
            // There is no equality check, so every assignment revalidates and raises events.
            // Values 1 to 65535 pass; for example, 0 or 70000 fail.
            _portUDP = value;
            OnPropertyChanged(nameof(PortUDP));
            _errors.Remove(nameof(PortUDP));
            if (value < 1
             || value > 0xFFFF)
            {
                _errors[nameof(PortUDP)] = ["Значение вне диапазона (1-65535)!"];
            }

            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(PortUDP)));
            OnPropertyChanged(nameof(IsNotValidClient));
        }
    }

    public int TimeoutMessage
    {
        get => _timeoutMessage;
        set
        {
            _timeoutMessage = value;
            OnPropertyChanged(nameof(TimeoutMessage));
            _errors.Remove(nameof(TimeoutMessage));
            if (value < 1
             || value > 0xFFFF)
            {
                _errors[nameof(TimeoutMessage)] = ["Значение вне диапазона (1-65535)!"];
            }

            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(TimeoutMessage)));
            OnPropertyChanged(nameof(IsNotValidClient));
        }
    }

    public int TimeoutAnswer
    {
        get => _timeoutAnswer;
        set
        {
            _timeoutAnswer = value;
            OnPropertyChanged(nameof(TimeoutAnswer));
            _errors.Remove(nameof(TimeoutAnswer));
            // This range is capped at 255: 300 fails, 255 passes.
            if (value < 1
             || value > 0xFF)
            {
                _errors[nameof(TimeoutAnswer)] = ["Значение вне диапазона (1-255)!"];
            }

            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(nameof(TimeoutAnswer)));
            OnPropertyChanged(nameof(IsNotValidClient));
        }
    }
    
    /// <summary>
    /// IsErrorCopy adds no dictionary entry, so HasErrors ignores it while this property does not.
    /// </summary>
    public bool IsNotValidClient => _errors.Any() 
                                 || IsErrorCopy;

    public bool IsErrorCopy
    {
        get => _isErrorCopy;
        set
        {
            // A change announces only IsNotValidClient; no notification is raised for IsErrorCopy
            // itself.
            if (_isErrorCopy == value)
            {
                return;
            }

            _isErrorCopy = value;
            OnPropertyChanged(nameof(IsNotValidClient));
        }
    }
}
