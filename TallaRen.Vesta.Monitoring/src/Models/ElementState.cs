/*
 * Holds a status text and its priority; the brush is taken from the priority's dictionary entry
 * once, at construction.
 */
using TallaRen.Vesta.Monitoring.Models.Base;
using Avalonia.Media;

namespace TallaRen.Vesta.Monitoring.Models;

public sealed class ElementState
{
    public ElementState(string status, EPriority priority)
    {
        Status   = status;
        Color    = VestaElement.StatusPriorityDic[priority];
        Priority = priority;
    }

    public string         Status { get; }
    public SolidColorBrush Color { get; }

    internal EPriority Priority { get; }
}
