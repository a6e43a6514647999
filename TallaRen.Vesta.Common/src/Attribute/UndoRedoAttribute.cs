namespace TallaRen.Vesta.Common.Attribute
{
    /// <summary>
    /// Атрибут для фиксации свойств для Undo/Redo.
    /// По умолчанию свойства будут скопированы в Undo/Redo.
    /// Если нужно этого не делать, то не вешать атрибут
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class UndoRedoAttribute : System.Attribute
    {
        /// <summary>
        /// This is a marker with no data. Properties without it are left out of Undo/Redo.
        /// </summary>
        public UndoRedoAttribute() { }
    }
}
