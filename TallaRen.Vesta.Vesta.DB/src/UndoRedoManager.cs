namespace TallaRen.Vesta.Vesta.DB;

/// <summary>Undo/redo bookkeeping. While <see cref="IsBlockProcess"/> is set (bulk import/export) changes are not recorded.</summary>
public static class UndoRedoManager
{
    public static bool IsBlockProcess { get; set; }
}
