/*
 * Keeps per-run resources: images and styles in append-only lists whose indexes serve as IDs, and
 * variable values keyed by VariableId.
 */
using Zenlavo.DocumentProcessing.Pagination.RemObjects;

namespace Zenlavo.DocumentProcessing.Pagination.Resources {
    public class ResourceStorage : IResourceStorage {
        readonly List<IRemImage> images = new();
        readonly List<RemStyle> styles = new();
        /// <summary>
        /// Seeded with null for each VariableId, so TryGetVariable returns true with null for a
        /// known unset variable, and false only for IDs never set.
        /// </summary>
        readonly Dictionary<int, object?> values = new(VariableId.All.Select(x => new KeyValuePair<int, object?>(x, null)));

        public int AddImage(IRemImage image) {
            ArgumentNullException.ThrowIfNull(image, nameof(image));
            images.Add(image);
            // The new entry's index is its ID, so adding the same item twice yields two IDs.
            return images.Count - 1;
        }

        public IRemImage? GetImage(int id) => images.ElementAtOrDefault(id);

        public int AddStyle(RemStyle style) {
            ArgumentNullException.ThrowIfNull(style, nameof(style));
            styles.Add(style);
            return styles.Count - 1;
        }

        public RemStyle? GetStyle(int id) => styles.ElementAtOrDefault(id);

        public void SetVariable(int id, object? value) {
            values[id] = value;
        }

        public bool TryGetVariable(int id, out object? value) {
            return values.TryGetValue(id, out value);
        }
    }
}
