/*
 * Shifts every object in a sequence by the same x and y amounts, one at a time.
 */
namespace Zenlavo.DocumentProcessing.Pagination.RemObjects {
    public static class RemObjectExtensions {
        public static void Offset(this IEnumerable<IRemObject> objects, float x, float y) {
            foreach(var i in objects)
                i.Offset(x, y);
        }
    }
}
