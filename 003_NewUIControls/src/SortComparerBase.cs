/*
 * Base for value comparers used in column sorting. It holds a mutable SortOrder, defaulting to
 * Ascending. It also supplies the shared rule subclasses apply before parsing: HasEmptyValue
 * detects null or empty-text values, and CompareEmpty orders them first in ascending order and
 * last in any other order.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace NewUIControls {

	/// <summary>
	/// This class is a base class for sortable representation of an an item in a ListView control.
	/// </summary>
    public abstract class SortComparerBase : ISortComparer, IComparer {

        #region Constructors
        /// <summary>
        /// SortComparerBase base constructor.
        /// </summary>
        protected SortComparerBase() {

        }

        /// <summary>
        /// SortComparerBase constructor:
        /// </summary>
        /// <param name="sortOrder">Sorting order</param>
        protected SortComparerBase(SortOrder sortOrder) {
            this.sortorder = sortOrder;
        }
        #endregion
        
        #region Check Whether ListViewSubItem Text Field Contains Valid Value
        /// <summary>
        /// A value counts as empty when it is null or its ToString() is the empty string; the
        /// result is true if either argument is empty.
        /// </summary>
        protected static bool HasEmptyValue(object x, object y) {

            if(x == null || x.ToString().Equals( "" ) || y == null || y.ToString().Equals( "" )) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Example in ascending order: x empty and y "abc" give string.Compare("", "abc"), which is
        /// negative, so x sorts first; descending flips the sign. Two empty values return 0. The
        /// non-empty side is cast to string, so it must be a string.
        /// </summary>
        protected int CompareEmpty( object x, object y ) {

            if(x == null || x.ToString().Equals( "" ))  {
                if(y == null || y.ToString().Equals( "" ))  {
                    return 0;
                }
            }

            if(x == null || x.ToString().Equals( "" ))  {
                if(sortorder.Equals( SortOrder.Ascending )) {
                    return string.Compare( "", (string) y );
                } else {
                    return string.Compare( ( string )y, "" );
                }
            }
            if(y == null || y.ToString().Equals( "" ))  {
                if(sortorder.Equals( SortOrder.Ascending ))  {
                    return string.Compare( ( string )x, "" );
                } 

                return string.Compare( "", ( string )x );
            }

            return 0;
        }
        #endregion

        #region Abstract

        public abstract int Compare( object x, object y );

        #endregion
        
        #region Members

        /// <summary>
        /// Backs the SortOrder property and is read directly by subclasses; setting the property
        /// between sorts reuses one comparer for either direction.
        /// </summary>
        protected SortOrder sortorder = SortOrder.Ascending;

        public SortOrder SortOrder {
            get { return sortorder; }
            set { sortorder = value; }
        }

        #endregion
    }
}
