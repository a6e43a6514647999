/*
 * Records whether a partition is local or global; the default value 0 is Local.
 */
using System.ComponentModel.DataAnnotations;

namespace TallaRen.Vesta.Common.Enums;

public enum EPartitionType
{
    [Display(Name = nameof(ResManager.LocalPartition), ResourceType = typeof(ResManager))]
    Local = 0,
    [Display(Name = nameof(ResManager.GlobalPartition), ResourceType = typeof(ResManager))]
    Global = 1
}
