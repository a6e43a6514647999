/*
 * Keeps chart series grouped by their SeriesGroupKey and by the interaction key of their view, and
 * defers most work to ProcessUpdates. Collection changes, and adapter or view replacements turned
 * into Replace notifications, queue in seriesUpdates; series needing a full reload queue in
 * seriesToLoadData, and ProcessUpdates applies membership first and loads second. Item-level edits
 * are applied at once to the series' refined data unless that series is already queued for reload.
 * Handled events raise OnUpdated, and IsReady stays false while either queue holds anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;

namespace Zenlavo.AvaloniaUI.Charts.Native {
    /// <summary>
    /// IsDataUpdated is true when the handler already changed refined data or regrouped a series in
    /// place, false when work was only queued.
    /// </summary>
    public class SeriesControllerUpdateArgs : EventArgs {
        public bool IsDataUpdated { get; }

        public SeriesControllerUpdateArgs(bool isDataUpdated) {
            IsDataUpdated = isDataUpdated;
        }
    }

    public delegate void SeriesControllerUpdateEventHandler(SeriesControllerUpdateArgs args);

    public sealed class SeriesController {
        /// <summary>
        /// Pending collection changes, replayed in arrival order; a series whose adapter or view
        /// changes gets a synthetic Replace entry so it is removed and added again.
        /// </summary>
        readonly List<NotifyCollectionChangedEventArgs> seriesUpdates = new List<NotifyCollectionChangedEventArgs>();
        /// <summary>
        /// A set, so a series requested for reload several times is loaded once.
        /// </summary>
        readonly HashSet<Series> seriesToLoadData = new HashSet<Series>();

        /// <summary>
        /// Each grouped series maps to exactly one group; AddToGroup uses Dictionary.Add, so a
        /// series must be removed before it can be added again.
        /// </summary>
        readonly Dictionary<Series, SeriesGroup> groupsBySeries = new Dictionary<Series, SeriesGroup>();
        readonly Dictionary<SeriesGroupKey, SeriesGroup> groupsByKey = new Dictionary<SeriesGroupKey, SeriesGroup>();

        public Dictionary<SeriesGroupKey, SeriesGroup> SeriesGroups { get { return groupsByKey; } }

        public bool IsReady { get { return seriesUpdates.Count == 0 && seriesToLoadData.Count == 0; } }

        public ISeriesCollection SeriesCollection { get; set; }

        public event SeriesControllerUpdateEventHandler OnUpdated;
        void RaiseOnUpdated(bool isDataUpdated) {
            OnUpdated?.Invoke(new SeriesControllerUpdateArgs(isDataUpdated));
        }

        /// <summary>
        /// Non-Series items are ignored. A series without an adapter or view is not grouped or
        /// queued for loading but is still subscribed, so a later change of either property queues
        /// it again.
        /// </summary>
        void AddSeries(System.Collections.IEnumerable newItems) {
            if(newItems == null) return;
            foreach(object item in newItems) {
                var series = item as Series;
                if(series != null) {
                    if(AddToGroup(series))
                        seriesToLoadData.Add(series);
                    series.ChartElementChanged += SeriesOnChartElementChanged;
                }
            }
        }
        /// <summary>
        /// Only series with a non-null ActualView are unsubscribed and ungrouped, because the view
        /// supplies the interaction key used to find them.
        /// </summary>
        void RemoveSeries(System.Collections.IEnumerable oldItems) {
            if(oldItems == null) return;
            foreach(object item in oldItems) {
                var series = item as Series;
                if(series != null && series.ActualView != null) {
                    series.ChartElementChanged -= SeriesOnChartElementChanged;
                    RemoveFromGroup(series, series.ActualView);
                    seriesToLoadData.Remove(series);
                }
            }
        }
        /// <summary>
        /// Routes data changes and property changes of subscribed series. Full resets, or any
        /// change in a group with resettable scale maps, become a full reload; other item changes
        /// are applied incrementally. A new DataAdapter, or a view set from null, is queued as
        /// Replace; a view replaced by another moves the existing SeriesData to the new view's
        /// interaction without reloading.
        /// </summary>
        void SeriesOnChartElementChanged(ChartElementChangedEventArgs e) {
            bool isDataUpdated = false;
            if(e is SeriesDataChangedEventArgs seriesUpdate && groupsBySeries.ContainsKey(seriesUpdate.Series)) {
                // Scale maps are shared by the whole group, so resetting them invalidates every
                // member's refined values; ResetScaleTypeMaps therefore queues every series in the
                // group.
                if(seriesUpdate.Args.UpdateType == SeriesDataUpdateType.Reset || groupsBySeries[seriesUpdate.Series].ShouldResetScaleTypeMaps) {
                    ResetScaleTypeMaps(groupsBySeries[seriesUpdate.Series]);
                    seriesToLoadData.Add(seriesUpdate.Series);
                }
                else if(!seriesToLoadData.Contains(seriesUpdate.Series)) {
                    ProcessIntermediateUpdate(seriesUpdate);
                    isDataUpdated = true;
                }
            }
            else if(e is ChartElementPropertyChangedEventArgs propertyChanged) {
                var series = propertyChanged.ElementsStack.Last() as Series;
                if(series != null) {
                    if(propertyChanged.Args.Property == Series.DataAdapterProperty) {
                        seriesUpdates.Add(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, series, series));
                    } else if(propertyChanged.Args.Property == series.ActualViewProperty) {
                        if(propertyChanged.Args.OldValue != null) {
                            // The SeriesData removed under the old view is handed to AddToGroup so
                            // the new interaction takes over the already loaded data.
                            var serData = RemoveFromGroup(series, (SeriesViewBase)propertyChanged.Args.OldValue);
                            AddToGroup(series, serData);
                            isDataUpdated = true;
                        }
                        else
                            seriesUpdates.Add(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, series, series));
                    }
                }
            }
            RaiseOnUpdated(isDataUpdated);
        }
        /// <summary>
        /// Locates the SeriesData through group, interaction (keyed by the current view) and
        /// series, forwards the changed indices to its refined data, then calls UpdateData so the
        /// interaction recomputes from the edited arrays. Reset never arrives here because the
        /// handler sends it to a full reload, so it throws like any unknown type.
        /// </summary>
        void ProcessIntermediateUpdate(SeriesDataChangedEventArgs update) {
            Series series = update.Series;
            var serData = groupsBySeries[series].Interactions[series.ActualView.GetSeriesInteractionKey()].SeriesData[series];
            switch(update.Args.UpdateType) {
                case SeriesDataUpdateType.ItemsAdded:
                    serData.RefinedData.Add(update.Args.ChangedItemsIndices);
                    break;
                case SeriesDataUpdateType.ItemsRemoved:
                    serData.RefinedData.Remove(update.Args.ChangedItemsIndices);
                    break;
                case SeriesDataUpdateType.ItemsChanged:
                    serData.RefinedData.Update(update.Args.ChangedItemsIndices);
                    break;
                case SeriesDataUpdateType.Reset:
                default:
                    throw new ArgumentOutOfRangeException();
            }
            var interaction = groupsBySeries[series].Interactions[series.ActualView.GetSeriesInteractionKey()];
            interaction.UpdateData();
        }
        /// <summary>
        /// Replays queued changes in order; Replace and Move remove then add, so the series lands
        /// in the group matching its current key and view. Reset unsubscribes every grouped series
        /// and drops all groups and pending loads. The queue is emptied afterwards.
        /// </summary>
        void ProcessSeriesUpdates() {
            foreach(var item in seriesUpdates) {
                switch(item.Action) {
                    case NotifyCollectionChangedAction.Add:
                        AddSeries(item.NewItems);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        RemoveSeries(item.OldItems);
                        break;
                    case NotifyCollectionChangedAction.Replace:
                    case NotifyCollectionChangedAction.Move:
                        RemoveSeries(item.OldItems);
                        AddSeries(item.NewItems);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        foreach(Series series in groupsBySeries.Keys)
                            series.ChartElementChanged -= SeriesOnChartElementChanged;
                        groupsBySeries.Clear();
                        groupsByKey.Clear();
                        seriesToLoadData.Clear();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            seriesUpdates.Clear();
        }
        /// <summary>
        /// With a SeriesCollection, queued series are loaded in collection order and any queued
        /// series no longer in it is skipped and dropped when the queue is cleared; without one,
        /// the set is loaded in its own order. Interactions are collected in a set so each runs
        /// UpdateData once, after all its series are loaded.
        /// </summary>
        void LoadSeriesData() {
            HashSet<SeriesInteraction> updatedInteractions = new HashSet<SeriesInteraction>();
            void LoadSeriesData(Series series) {
                var seriesGroup = groupsBySeries[series];
                var interaction = seriesGroup.Interactions[series.ActualView.GetSeriesInteractionKey()];
                interaction.SeriesData[series].LoadData(seriesGroup.ScaleTypeMaps, series);
                updatedInteractions.Add(interaction);
            }
            if(SeriesCollection != null) {
                foreach(Series series in SeriesCollection) {
                    if(seriesToLoadData.Contains(series))
                        LoadSeriesData(series);
                }
            }
            else {
                foreach(Series series in seriesToLoadData)
                    LoadSeriesData(series);
            }
            seriesToLoadData.Clear();
            foreach(var interaction in updatedInteractions) {
                interaction.UpdateData();
            }
        }

        /// <summary>
        /// Queues every series of every interaction in the group, then resets only the maps flagged
        /// ShouldResetOnUpdate.
        /// </summary>
        void ResetScaleTypeMaps(SeriesGroup group) {
            foreach(var interaction in group.Interactions.Values) {
                foreach(Series series in interaction.Series)
                    seriesToLoadData.Add(series);
            }
            foreach(ScaleTypeMap map in group.ScaleTypeMaps.Values) {
                if(map.ShouldResetOnUpdate)
                    map.Reset();
            }
        }
        /// <summary>
        /// Returns false without grouping when the adapter or view is missing; true tells AddSeries
        /// to queue a full load. A new group takes its scale types from the first series that
        /// creates it; joining an existing group with resettable maps queues its current members
        /// for reload. A non-null data is passed on to the interaction, as when regrouping after a
        /// view change.
        /// </summary>
        bool AddToGroup(Series series, SeriesData data = null) {
            if(series.DataAdapter == null || series.ActualView == null)
                return false;
            SeriesGroupKey key = series.SeriesGroupKey;
            SeriesGroup group;
            if(!groupsByKey.ContainsKey(key)) {
                group = new SeriesGroup(key, series.DataAdapter.GetScaleTypes());
                groupsByKey.Add(key, group);
            }
            else {
                group = groupsByKey[key];
                if(group.ShouldResetScaleTypeMaps)
                    ResetScaleTypeMaps(group);
            }
            group.AddSeries(series, series.ActualView, data);
            groupsBySeries.Add(series, group);
            return true;
        }
        /// <summary>
        /// Returns the removed SeriesData for reuse, or null if the series was not grouped. A group
        /// left empty is deleted; otherwise its remaining series are queued for reload when the
        /// group has resettable maps.
        /// </summary>
        SeriesData RemoveFromGroup(Series series, SeriesViewBase view) {
            if(groupsBySeries.TryGetValue(series, out SeriesGroup group)) {
                var serData = group.RemoveSeries(series, view);
                groupsBySeries.Remove(series);
                if(group.IsEmpty) {
                    groupsByKey.Remove(group.Key);
                    return serData;
                }
                else {
                    if(group.ShouldResetScaleTypeMaps)
                        ResetScaleTypeMaps(group);
                    return serData;
                }
            }
            return null;
        }

        /// <summary>
        /// Membership is applied before loading so loads target the groups and interactions that
        /// exist after all queued changes.
        /// </summary>
        public void ProcessUpdates() {
            ProcessSeriesUpdates();
            LoadSeriesData();
        }

        /// <summary>
        /// Only queues the change and raises OnUpdated with false; nothing is applied until
        /// ProcessUpdates.
        /// </summary>
        public void OnSeriesCollectionUpdate(NotifyCollectionChangedEventArgs e) {
            seriesUpdates.Add(e);
            RaiseOnUpdated(false);
        }
    }
}
