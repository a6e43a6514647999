/*
 * Maps visible rows to source indexes in both directions with two paged lists. Source pages hold
 * one entry per source item, pointing at its row's visible page and slot, or PageIndex -1 when
 * hidden; visible pages hold one entry per row, pointing back at a source page and slot. Each page
 * records the global index of its first entry, so a shift after it only changes later pages'
 * FirstIndex, and lookups binary-search those ranges. Pages split at twice pageCapacity and join a
 * neighbour at a quarter of it, and the cross-references are rewritten each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils {
	public class SmartVisibleSourceIndexes : IVisibleSourceIndexes {
		class Page {
			public int FirstIndex { get; set; }
			public List<PageItemIndex> Items { get; set; }
			public Page(int capacity) {
				this.Items = new List<PageItemIndex>(capacity);
			}
			public override string ToString() {
				return "First " + FirstIndex + " Items " + Items.Count;
			}
		}
		class PageItemIndex {
			public int PageIndex { get; set; }
			public int ItemIndex { get; set; }
			public override string ToString() {
				return "Page " + PageIndex + " Index " + ItemIndex;
			}
		}
		List<Page> sourcePages;
		List<Page> visiblePages;
		int pageCapacity;
		public SmartVisibleSourceIndexes(IList<int> source, int sourceCount, int pageCapacity) {
			this.pageCapacity = pageCapacity;
			sourcePages = CreateSourcePages(source, sourceCount);
			visiblePages = CreateVisiblePages(source);
		}

		/// <summary>
		/// Source pages start full and all hidden, then the slot for row i's source gets (i /
		/// pageCapacity, i % pageCapacity). That is valid only because CreateVisiblePages fills
		/// every page to exactly pageCapacity: with capacity 4, row 5 showing source 9 sets slot 1
		/// of source page 2 to (1, 1).
		/// </summary>
		List<Page> CreateSourcePages(IList<int> sourceIndexes, int sourceCount) {
			int pageCount = (int)Math.Ceiling(((double)sourceCount) / pageCapacity);
			List<Page> pages = new List<Page>(pageCount);
			for(int i = 0; i < pageCount; i++) {
				Page page = new Page(pageCapacity) { FirstIndex = i * pageCapacity };
				pages.Add(page);
				int itemCount = Math.Min(pageCapacity, sourceCount - i * pageCapacity);
				for(int j = 0; j < itemCount; j++)
					page.Items.Add(new PageItemIndex() { PageIndex = -1 });
			}
			for(int i = 0; i < sourceIndexes.Count; i++) {
				int sourceIndex = sourceIndexes[i];
				int pageIndex = sourceIndex / pageCapacity;
				int rowIndex = i / pageCapacity;
				pages[pageIndex].Items[sourceIndex - pageIndex * pageCapacity] = new PageItemIndex() { PageIndex = rowIndex, ItemIndex = i - rowIndex * pageCapacity };
			}
			return pages;
		}
		/// <summary>
		/// Rows are packed in order, and a new page starts once the current one holds pageCapacity
		/// entries; the stored source coordinates assume the full source pages built by
		/// CreateSourcePages.
		/// </summary>
		List<Page> CreateVisiblePages(IList<int> visibleIndexes) {
			List<Page> pages = new List<Page>((int)Math.Ceiling(((double)visibleIndexes.Count) / pageCapacity));
			int visibleRowCount = 0;
			Page page = null;
			foreach(int sourceIndex in visibleIndexes) {
				if(page == null) {
					page = new Page(pageCapacity) { FirstIndex = visibleRowCount };
					pages.Add(page);
				}
				int sourcePageIndex = sourceIndex / pageCapacity;
				PageItemIndex item = new PageItemIndex() { PageIndex = sourcePageIndex, ItemIndex = sourceIndex - sourcePageIndex * pageCapacity };
				page.Items.Add(item);
				visibleRowCount++;
				if(page.Items.Count == pageCapacity) {
					page = null;
				}
			}
			return pages;
		}
		public int this[int rowIndex] {
			get { return GetOtherIndex(rowIndex, visiblePages, sourcePages); }
		}
		public void Insert(int rowIndex, int sourceIndex) {
			int sourcePageIndex = FindPageIndex(sourcePages, sourceIndex);
			int sourceItemIndex = sourceIndex - sourcePages[sourcePageIndex].FirstIndex;
			// The callback runs after the visible entry is placed and before any split, so a split
			// also rewrites the source entry's new back-reference.
			InsertToPage(rowIndex, new PageItemIndex() { PageIndex = sourcePageIndex, ItemIndex = sourceItemIndex }, visiblePages, sourcePages, (visiblePageIndex, visibleItemIndex) => {
				PageItemIndex sourceItem = sourcePages[sourcePageIndex].Items[sourceItemIndex];
				sourceItem.PageIndex = visiblePageIndex;
				sourceItem.ItemIndex = visibleItemIndex;
			});
		}
		void InsertToPage(int index, PageItemIndex pageItemIndex, List<Page> pages, List<Page> otherPages, Action<int, int> updateOtherPageItem) {
			int pageIndex = FindPageIndex(pages, index);
			// A negative result means index lies past every page, as when appending at the end;
			// the entry then goes on the last page, or on a new page when there is none or the
			// last one is full.
			if(pageIndex < 0) {
				pageIndex = pages.Count - 1;
				if(pages.Count == 0 || pages[pageIndex].Items.Count >= pageCapacity) {
					pages.Add(new Page(pageCapacity) { FirstIndex = index });
					pageIndex++;
				}
			}
			int itemIndex = index - pages[pageIndex].FirstIndex;
			pages[pageIndex].Items.Insert(itemIndex, pageItemIndex);
			// Entries after the new one moved one slot right, so their partners' stored slot is
			// bumped; the new entry itself is skipped because its partner is set by the callback.
			UpdateRelatedPageIndexes(pages[pageIndex], otherPages, itemIndex + 1, 1);
			for(int i = pageIndex + 1; i < pages.Count; i++)
				pages[i].FirstIndex++;
			if(updateOtherPageItem != null)
				updateOtherPageItem(pageIndex, itemIndex);
			SplitPageIfNeeded(pages, pageIndex, otherPages);
		}
		public void OnItemAdded(int newIndex) {
			// A new source item starts hidden; only visible entries pointing into the same source
			// page need their slot adjusted, because later pages are reached through FirstIndex.
			InsertToPage(newIndex, new PageItemIndex() { PageIndex = -1 }, sourcePages, visiblePages, null);
		}
		/// <summary>
		/// The source side is removed first, so pageItemIndex is already out of sourcePages and the
		/// visible join or split cannot rewrite it; the result is the captured page's FirstIndex,
		/// which its own removal leaves unchanged, plus the old slot.
		/// </summary>
		public int OnItemRemoved(int oldIndex) {
			int sourcePageIndex = FindPageIndex(sourcePages, oldIndex);
			Page sourcePage = sourcePages[sourcePageIndex];
			int sourceItemIndex = oldIndex - sourcePage.FirstIndex;
			PageItemIndex pageItemIndex = sourcePage.Items[sourceItemIndex];
			RemovePageItem(sourcePageIndex, sourceItemIndex, sourcePages, visiblePages);
			if(pageItemIndex.PageIndex == -1)
				return -1;
			Page visiblePage = visiblePages[pageItemIndex.PageIndex];
			RemovePageItem(pageItemIndex.PageIndex, pageItemIndex.ItemIndex, visiblePages, sourcePages);
			return visiblePage.FirstIndex + pageItemIndex.ItemIndex;
		}
		public void RemoveAt(int rowIndex) {
			int visiblePageIndex = FindPageIndex(visiblePages, rowIndex);
			Page visiblePage = visiblePages[visiblePageIndex];
			int visibleItemIndex = rowIndex - visiblePage.FirstIndex;
			PageItemIndex pageItemIndex = visiblePage.Items[visibleItemIndex];
			// Marking the source entry hidden first makes later lookups of that source index
			// return -1.
			sourcePages[pageItemIndex.PageIndex].Items[pageItemIndex.ItemIndex].PageIndex = -1;
			RemovePageItem(visiblePageIndex, visibleItemIndex, visiblePages, sourcePages);
		}
		void RemovePageItem(int pageIndex, int itemIndex, List<Page> pages, List<Page> relatedPages) {
			Page page = pages[pageIndex];
			page.Items.RemoveAt(itemIndex);
			for(int i = pageIndex + 1; i < pages.Count; i++)
				pages[i].FirstIndex--;
			UpdateRelatedPageIndexes(page, relatedPages, itemIndex, -1);
			JoinPagesIfNeeded(pages, pageIndex, relatedPages);
		}
		void UpdateRelatedPageIndexes(Page page, List<Page> otherPages, int itemIndex, int increment) {
			for(int i = itemIndex; i < page.Items.Count; i++) {
				PageItemIndex item = page.Items[i];
				if(item.PageIndex != -1)
					otherPages[item.PageIndex].Items[item.ItemIndex].ItemIndex += increment;
			}
		}
		/// <summary>
		/// Binary search over the contiguous ranges FirstIndex to FirstIndex + Items.Count - 1.
		/// When no page contains index it returns ~left, which is negative: for pages starting at 0
		/// and 5 with five items each, index 10 gives ~2 = -3.
		/// </summary>
		int FindPageIndex(List<Page> pages, int index) {
			int left = 0;
			int right = pages.Count - 1;
			while(left <= right) {
				int middle = (left + right) / 2;
				Page page = pages[middle];
				if(page.FirstIndex + page.Items.Count - 1 < index) {
					left = middle + 1;
				}
				else if(index < page.FirstIndex) {
					right = middle - 1;
				}
				else {
					return middle;
				}
			}
			return ~left;
		}
		public int Count {
			get {
				if(visiblePages.Count == 0)
					return 0;
				Page page = visiblePages.Last();
				return page.FirstIndex + page.Items.Count;
			}
		}
		public int IndexOf(int sourceIndex) {
			return GetOtherIndex(sourceIndex, sourcePages, visiblePages);
		}

		int GetOtherIndex(int index, List<Page> pages, List<Page> otherPages) {
			int pageIndex = FindPageIndex(pages, index);
			Page page = pages[pageIndex];
			int itemIndex = index - page.FirstIndex;
			PageItemIndex i = pages[pageIndex].Items[itemIndex];
			if(i.PageIndex == -1)
				return -1;
			Page otherPage = otherPages[i.PageIndex];
			return otherPage.FirstIndex + i.ItemIndex;
		}
		/// <summary>
		/// The last pageCapacity entries move to a new page inserted after this one. References to
		/// later pages move up one page, and references into the moved tail drop by splitIndex:
		/// with capacity 4 and 8 entries, (p, 6) becomes (p + 1, 2). Hidden entries stay untouched
		/// because -1 is below any pageIndex.
		/// </summary>
		void SplitPageIfNeeded(List<Page> pages, int pageIndex, List<Page> otherPages) {
			Page page = pages[pageIndex];
			if(page.Items.Count < pageCapacity * 2)
				return;
			int splitIndex = page.Items.Count - pageCapacity;
			Page newPage = new Page(pageCapacity) { FirstIndex = page.FirstIndex + splitIndex };
			pages.Insert(pageIndex + 1, newPage);
			for(int i = 0; i < pageCapacity; i++) {
				newPage.Items.Add(page.Items[splitIndex]);
				page.Items.RemoveAt(splitIndex);
			}
			foreach(Page p in otherPages) {
				foreach(PageItemIndex item in p.Items) {
					if(item.PageIndex >= pageIndex) {
						if(pageIndex < item.PageIndex)
							item.PageIndex++;
						else if(splitIndex <= item.ItemIndex) {
							item.PageIndex++;
							item.ItemIndex -= splitIndex;
						}
					}
				}
			}
		}
		/// <summary>
		/// A page with at most a quarter of pageCapacity entries merges with the previous page when
		/// that one is smaller than the next, and with the next page otherwise; the last page
		/// always merges with the previous one. The right page is appended to the left one.
		/// References to it move down one page and gain joinIndex, and references beyond it move
		/// down one page. The merged page is then checked for a split.
		/// </summary>
		void JoinPagesIfNeeded(List<Page> pages, int pageIndex, List<Page> otherPages) {
			Page page = pages[pageIndex];
			if(pageCapacity * 0.25 < page.Items.Count)
				return;
			if(pages.Count == 1)
				return;
			int nextPageItemsCount = pageIndex < pages.Count - 1 ? pages[pageIndex + 1].Items.Count : int.MaxValue;
			if(pageIndex > 0 && pages[pageIndex - 1].Items.Count < nextPageItemsCount) {
				pageIndex--;
			}
			page = pages[pageIndex];
			int joinIndex = page.Items.Count;
			Page nextPage = pages[pageIndex + 1];
			for(int i = 0; i < nextPage.Items.Count; i++) {
				page.Items.Add(nextPage.Items[i]);
			}
			pages.RemoveAt(pageIndex + 1);
			foreach(Page p in otherPages) {
				foreach(PageItemIndex item in p.Items) {
					if(item.PageIndex != -1 && item.PageIndex > pageIndex) {
						if(pageIndex + 1 < item.PageIndex) {
							item.PageIndex--;
						}
						else {
							item.PageIndex--;
							item.ItemIndex += joinIndex;
						}
					}
				}
			}
			SplitPageIfNeeded(pages, pageIndex, otherPages);
		}
	}
}
