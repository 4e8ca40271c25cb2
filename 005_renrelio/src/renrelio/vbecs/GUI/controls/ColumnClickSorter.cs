/*
 * Handles a ListView column click by picking the sort direction from the comparer the list already
 * holds, then installing a new comparer for the clicked column and sorting. That installed
 * comparer is the only state kept between clicks: its Column and Ascending decide the next
 * direction. Cells compare as case-blind text, or in StringNumberMix mode numbers first in numeric
 * order, and descending negates every result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

namespace renrelio.vbecs.GUI.controls
{
    /// <summary>
    /// Sorts a ListView by the clicked column: a first click sorts ascending, a second click on the same
    /// column descending.
    /// </summary>
    public static class ColumnClickSorter
    {
        public enum ColumnSortType
        {
            /// <summary>Text order, ignoring case.</summary>
            Default,
            /// <summary>Numbers in numeric order, before text in text order.</summary>
            StringNumberMix
        }

        /// <summary>
        /// checkBoxes: the list shows check boxes, whose marks are kept through the sort.
        /// </summary>
        public static void ColumnClickHandler(object sender, ColumnClickEventArgs e, bool checkBoxes, ColumnSortType sortType = ColumnSortType.Default)
        {
            ListView listView = (ListView)sender;
            ItemComparer previous = listView.ListViewItemSorter as ItemComparer;
            // A click sorts ascending unless it repeats the column of an ascending sort. Clicking
            // column 2 three times gives ascending, descending, ascending, and then column 3
            // starts ascending again.
            bool ascending = previous == null || previous.Column != e.Column || !previous.Ascending;
            // Checked items are collected as item references before sorting and re-marked after,
            // so each mark stays with its item wherever the sort moves it.
            List<ListViewItem> checkedItems = new List<ListViewItem>();
            if (checkBoxes)
            {
                foreach (ListViewItem item in listView.CheckedItems)
                {
                    checkedItems.Add(item);
                }
            }
            listView.ListViewItemSorter = new ItemComparer(e.Column, ascending, sortType);
            listView.Sort();
            if (checkBoxes)
            {
                foreach (ListViewItem item in listView.Items)
                {
                    item.Checked = checkedItems.Contains(item);
                }
            }
        }

        private class ItemComparer : IComparer
        {
            public ItemComparer(int column, bool ascending, ColumnSortType sortType)
            {
                Column = column;
                Ascending = ascending;
                _sortType = sortType;
            }

            public int Column { get; private set; }

            public bool Ascending { get; private set; }

            private readonly ColumnSortType _sortType;

            public int Compare(object x, object y)
            {
                int result = CompareText(CellText((ListViewItem)x), CellText((ListViewItem)y));
                return Ascending ? result : -result;
            }

            private string CellText(ListViewItem item)
            {
                // A row with fewer subitems than the column index sorts as empty text.
                return Column < item.SubItems.Count ? item.SubItems[Column].Text : string.Empty;
            }

            private int CompareText(string x, string y)
            {
                decimal xNumber, yNumber;
                if (_sortType == ColumnSortType.StringNumberMix)
                {
                    bool xIsNumber = decimal.TryParse(x, out xNumber);
                    bool yIsNumber = decimal.TryParse(y, out yNumber);
                    // With StringNumberMix, the values 10, 9, abc, 2b sort ascending as 9, 10, 2b,
                    // abc. Descending reverses all of it, putting text before numbers.
                    if (xIsNumber && yIsNumber)
                    {
                        return xNumber.CompareTo(yNumber);
                    }
                    if (xIsNumber != yIsNumber)
                    {
                        return xIsNumber ? -1 : 1;
                    }
                }
                // In Default mode "10" sorts before "9", since the text is compared character by
                // character.
                return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
