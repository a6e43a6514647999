/*
 * Keeps every data member twice: userData holds the points in the order the base class loads them,
 * and sortedData holds the same points reordered so arguments ascend. After each base-class Add,
 * Load, Remove or Update, the sorted copy is rebuilt from scratch from the user copy, so the two
 * stay in step. Initialize creates a matching pair of arrays for each data member, and ClearData
 * removes the entries from both dictionaries.
 */
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    public class NotSortedRefinedDataContainer : RefinedDataContainer {
        private readonly Dictionary<SeriesDataMemberType, RefinedArray> sortedData = new Dictionary<SeriesDataMemberType, RefinedArray>();
        private readonly Dictionary<SeriesDataMemberType, RefinedArray> userData = new Dictionary<SeriesDataMemberType, RefinedArray>();
        public override Dictionary<SeriesDataMemberType, RefinedArray> SortedData => sortedData;
        public override Dictionary<SeriesDataMemberType, RefinedArray> UserData => userData;

        /// <summary>
        /// The rebuild works by insertion: each point's argument goes to its binary-search
        /// position, and every other member's value is inserted at that same index, so row i means
        /// the same point in every sorted array. The cost is quadratic in Count in the worst case,
        /// and it needs an Argument entry in both dictionaries.
        /// </summary>
        private void UpdateSortedData() {
            foreach (var item in sortedData.Values)
                item.Clear();

            var argumentSortedArray = sortedData[SeriesDataMemberType.Argument];

            for (int i = 0; i < Count; i++) {
                double argument = userData[SeriesDataMemberType.Argument][i];

                // Equal arguments are inserted at whatever position BinarySearch reports, so
                // points that share an argument keep no guaranteed input order.
                int index = argumentSortedArray.BinarySearch(argument);
                argumentSortedArray.Insert(index, argument);

                foreach (var item in userData) {
                    if (item.Key != SeriesDataMemberType.Argument)
                        sortedData[item.Key].Insert(index, item.Value[i]);
                }
            }
        }
        protected override void ClearData() {
            sortedData.Clear();
            userData.Clear();
        }
        protected override void Initialize(SeriesDataMemberType dataMember, bool isSorted, int count) {
            sortedData.Add(dataMember, new RefinedArray(isSorted, count));
            userData.Add(dataMember, new RefinedArray(isSorted, count));
        }

        public override void Add(List<int> indexes) {
            base.Add(indexes);
            UpdateSortedData();
        }
        public override void Load() {
            base.Load();
            UpdateSortedData();
        }
        public override void Remove(List<int> indexes) {
            base.Remove(indexes);
            UpdateSortedData();
        }
        public override void Update(List<int> indexes) {
            base.Update(indexes);
            UpdateSortedData();
        }
    }
}
