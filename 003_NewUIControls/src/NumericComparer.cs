using System;
using System.Collections;
using System.Windows.Forms;

namespace NewUIControls {

    /// <summary>
    /// This class is an implementation of the 'IComparer' interface.
    /// </summary>
    public class NumericComparer : SortComparerBase {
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
            if(sortorder.Equals( SortOrder.None )) {
                return 0;
            }

            if(HasEmptyValue( x, y )) {
                return CompareEmpty( x, y );
            }

            decimal x1, y1;
            // If either value fails to parse as a number the pair counts as equal, so non-numeric
            // text keeps no defined order.
            if(decimal.TryParse( x.ToString(), out x1 ) && decimal.TryParse( y.ToString(), out y1 )) {
                if(sortorder.Equals( SortOrder.Ascending )) {
                    return decimal.Compare( x1, y1 );
                } else {
                    return decimal.Compare( y1, x1 );
                }
            }

            return 0;
        }
        #endregion
    }
}
