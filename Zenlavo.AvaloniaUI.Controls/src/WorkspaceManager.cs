/*
 * Keeps named snapshots of a visual's state in memory as serialized byte arrays. CaptureWorkspace
 * serializes the target through SerializationManager, and ApplyWorkspace deserializes a stored
 * snapshot back onto it with the settings fixed at construction. LoadWorkspace and SaveWorkspace
 * copy a snapshot's raw bytes from or to a stream. Each name is stored once: adding under an
 * existing name replaces that snapshot in place.
 */
using Avalonia;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System.IO;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls
{
    public class WorkspaceManager : AvaloniaObject
    {
        private readonly Visual target;
        private readonly SerializationSettings settings;

        public WorkspaceManager(Visual target) : this(target, SerializationSettings.Default)
        { }

        public WorkspaceManager(Visual target, SerializationSettings settings)
        {
            this.target = target;
            this.settings = settings;
        }

        /// <summary>
        /// Names come out in the order each was first added, since a replacement keeps its list
        /// position.
        /// </summary>
        public IEnumerable<string> Workspaces => workspaces.Select(x => x.Name);

        readonly List<Workspace> workspaces = new List<Workspace>();

        public void ApplyWorkspace(string name)
        {
            var workspace = workspaces.FirstOrDefault(x => x.Name == name);
            // An unknown name, or a snapshot with no data, does nothing.
            if (workspace?.SerializationData == null){
                return;
            }

            using (var memoryStream = new MemoryStream(workspace.SerializationData))
            {
                SerializationManager.Deserialize(target, memoryStream, settings);
            }
        }

        public void LoadWorkspace(string name, Stream stream)
        {
            // The buffer is sized from stream.Length, so the stream must support Length.
            var data = new byte[stream.Length];
            stream.Read(data, 0, data.Length);
            AddWorkspace(name, data);
        }
        public void SaveWorkspace(string name, Stream stream)
        {
            var workspace = workspaces.FirstOrDefault(x => x.Name == name);
            if (workspace != null) {
                // Writes the stored bytes unchanged; for an unknown name nothing is written.
                stream.Write(workspace.SerializationData);
                stream.Flush();
            }
        }

        public void CaptureWorkspace(string workspaceName)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                SerializationManager.Serialize(target, ms, workspaceName, settings);
                ms.Position = 0;

                AddWorkspace(workspaceName, ms.ToArray());
            }
        }

        public void RemoveWorkspace(string name)
        {
            var workspace = workspaces.FirstOrDefault(x => x.Name == name);
            if(workspace != null)
                workspaces.Remove(workspace);
        }

        public void Clear() => workspaces.Clear();

        void AddWorkspace(string name, byte[] serializationData)
        {
            // A null or empty name is ignored, so a capture or load under such a name keeps no
            // data.
            if (string.IsNullOrEmpty(name))
                return;

            var workspace = new Workspace(name, serializationData);

            int index = workspaces.IndexOf(x => x.Name == name);
            if (index != -1)
                workspaces[index] = workspace;
            else
            workspaces.Add(workspace);
        }

        sealed class Workspace
        {
            public Workspace(string name, byte[] serializationData)
            {
                Name = name;
                SerializationData = serializationData;
            }

            public string Name { get; }
            public byte[] SerializationData { get; }
        }
    }
}
