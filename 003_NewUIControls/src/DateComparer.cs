/*
 * Orders two values as dates. SortOrder.None makes every pair equal, and empty values go through
 * the base class's empty-value rule. Values that both parse as DateTime in the current culture are
 * compared by date, with the arguments swapped for descending order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace NewUIControls {

    public class DateComparer : SortComparerBase {

        #region IComparer

        public override int Compare(object x, object y) {

            if(sortorder.Equals( SortOrder.None )) {
                return 0;
            }

            if(HasEmptyValue( x, y )) {
                return CompareEmpty( x, y );
            }

            DateTime x1, y1;
            if(DateTime.TryParse( x.ToString(), out x1 ) && DateTime.TryParse( y.ToString(), out y1 )) {
                if(sortorder.Equals( SortOrder.Ascending )) {
                    return DateTime.Compare( x1, y1 );
                } else {
                    return DateTime.Compare( y1, x1 );
                }
            } else {
                // If either value fails to parse, the two texts are compared with the invariant
                // culture.
                return string.Compare( x.ToString(), y.ToString(), StringComparison.InvariantCulture );
            }

        }
        #endregion
    }
}
