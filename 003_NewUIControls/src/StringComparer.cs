using System;
using System.Collections;
using System.Windows.Forms;

namespace NewUIControls {

    /// <summary>
    /// This class is an implementation of the 'IComparer' interface.
    /// </summary>
    public class StringComparer : SortComparerBase {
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
            // With SortOrder.None every pair is equal, so the list order is left unchanged.
            if(sortorder.Equals( SortOrder.None )) {
                return 0;
            }

            if(HasEmptyValue( x, y )) {
                return CompareEmpty( x, y );
            }

            // Descending just swaps the operands instead of negating the result.
            if(sortorder.Equals( SortOrder.Ascending )) {
                return string.Compare( (string) x, (string) y );
            } else {
                return string.Compare( ( string )y, (string) x );
            }
        }
        #endregion

    }
}
