/*
 * Assigns consecutive integer IDs to built-in report variables through static initializers that
 * run top to bottom.
 */
namespace Zenlavo.DocumentProcessing.Pagination.Resources {
    public static class VariableId {
        static int id = 0;

        public static int Last => id;

        public static int PageNumber { get; } = id++;
        public static int TotalPageCount { get; } = id++;
        public static int ReportAuthor { get; } = id++;
        public static int ReportName { get; } = id++;
        public static int Time { get; } = id++;
        public static int Today { get; } = id++;

        /// <summary>
        /// Runs after the six increments, so id is 6 and All is 0 through 5; Last also returns 6.
        /// </summary>
        public static int[] All { get; } = [.. Enumerable.Range(0, id)];

        public static string[] AllNames { get; } = [
            nameof(PageNumber),
            nameof(TotalPageCount),
            nameof(ReportAuthor),
            nameof(ReportName),
            nameof(Time),
            nameof(Today)];
    }
}
