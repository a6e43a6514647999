namespace SOLBELIA
{
    /// <summary>
    /// A method tab whose dock layout is saved on close and restored on open (MainViewModel):
    /// Save/Load write and read the layout file at path, GetFileName names that file.
    /// </summary>
    public interface IDockManagerSave
    {
        void Save(string path);
        void Load(string path);
        string GetFileName();
    }
}
