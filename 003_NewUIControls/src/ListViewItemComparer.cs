using System;
using System.Collections;
using System.Windows.Forms;

namespace NewUIControls {
    /// <summary>
    /// This class is an implementation of the 'IComparer' interface.
    /// </summary>
    class ListViewItemComparer : SortComparerBase {
        private readonly int _column;

        

        public ListViewItemComparer()  {
            _column = 0;
        }

        public ListViewItemComparer(ISortComparer comparer) {
            _column = 0;
            Comparer = comparer;
        }

        public ListViewItemComparer(int column) {
            _column = column;
        }

        public ListViewItemComparer(int column, ISortComparer comparer) {
            _column = column;
            Comparer = comparer;
        }

        ISortComparer comparer;
        public ISortComparer Comparer {
            get { return comparer; }
            set { comparer = value; }
        }

        #region IComparer
        /// <summary>
        /// This method is an implementation of IComparer::Compare.
        /// It compares the two parameters.
        /// </summary>
        /// <param name="x">ListViewItem x</param>
        /// <param name="y">ListViewItem y</param>
        /// <returns>The result of comparison. "0" if equal, negative if 'x' is less than
        /// 'y' and positive if 'x' is greater than 'y'</returns>
        public override int Compare(object x, object y) {
            ListViewItem x1 = (ListViewItem)x;
            ListViewItem y1 = (ListViewItem)y;

            // Items missing the column or its Tag are put after the other item; if both lack it
            // they compare as equal.
            if (x1.SubItems.Count <= _column || x1.SubItems[_column].Tag == null)
                return (y1.SubItems.Count <= _column || y1.SubItems[_column].Tag == null) ? 0 : 1;
            if (y1.SubItems.Count <= _column || y1.SubItems[_column].Tag == null)
                return -1;

            // Sorting uses the sub-item Tag, not its displayed Text.
            string itemX = x1.SubItems[_column].Tag.ToString();
            string itemY = y1.SubItems[_column].Tag.ToString();

            // With no comparer a new string comparer is made on every call.
            if(comparer == null) {
                ISortComparer stringComparer2 = new StringComparer();
                stringComparer2.SortOrder = base.sortorder;
                return stringComparer2.Compare( itemX, itemY );
            }

            // This comparer's sort order overwrites the inner comparer's on every call.
            comparer.SortOrder = base.sortorder;
            return comparer.Compare( itemX, itemY );
        }
        #endregion
    }
}
