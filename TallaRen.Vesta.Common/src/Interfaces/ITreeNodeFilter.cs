namespace TallaRen.Vesta.Common.Interfaces
{
    /// <summary>
    /// Интерфейс для фильтрации изменений выбранного элемента (дерева с Loopback).
    /// </summary>
    public interface ITreeNodeFilter
    {
        /// <summary>
        /// Marks a node as the final target, so changes are filtered on it in a loopback tree.
        /// </summary>
        bool IsFinalTarget { get; }
    }
}
