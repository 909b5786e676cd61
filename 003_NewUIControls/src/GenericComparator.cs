/*
 * Provides sort comparers for the non-generic IComparer interface. SorterBase applies a sort order
 * to a comparer supplied at construction, and ListViewSorter adapts it to ListView rows by
 * comparing the Tag of one sub-item column. Because IComparer is what ListView.ListViewItemSorter
 * accepts, a ListViewSorter can order rows by Tag values rather than by displayed text.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Security.Permissions;
using NewHelpers;

namespace NewUIControls
{
    #region SorterBase

    public abstract class SorterBase : IComparer
    {
        #region Vars

        private readonly IComparer _comparer;
        private readonly SortOrder _sortOrder;
        private readonly int _column;

        #endregion Vars

        #region Properties

        public int Column { get { return this._column; } }

        public SortOrder SortOrder { get { return this._sortOrder; } }

        public IComparer Comparer { get { return this._comparer; } }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// The comparer is stored as given. Compare calls it for every order except None, so it
        /// must not be null unless the order is None.
        /// </summary>
        protected SorterBase(int column, SortOrder sortOrder, IComparer comparer)
        {
            this._comparer = comparer;
            this._column = column;
            this._sortOrder = sortOrder;
        }

        #endregion Constructor

        #region IComparer Members

        /// <summary>
        /// None makes every pair equal, so no reordering is implied. Descending negates the inner
        /// result, so an inner -1 becomes 1 and the pair swaps. Ascending and any value not listed
        /// fall through to the inner result unchanged.
        /// </summary>
        public virtual int Compare(object a, object b)
        {
            switch (this.SortOrder)
            {
                case SortOrder.None:
                    return 0;
                case SortOrder.Descending:
                    return -(this._comparer.Compare(a, b));
                case SortOrder.Ascending:
                default:
                    return (this._comparer.Compare(a, b));
            }
        }

        #endregion IComparer Members
    }

    #endregion SorterBase

    #region ListViewSorter

    public sealed class ListViewSorter : SorterBase
    {
        public ListViewSorter(int column, SortOrder sortOrder, IComparer comparer) : base(column, sortOrder, comparer)
        {
        }

        /// <summary>
        /// Arguments that are not ListViewItem instances compare as equal instead of throwing.
        /// Column must be a valid sub-item index on both rows, or the SubItems indexer throws
        /// ArgumentOutOfRangeException. The Tags, which may be null, go to the inner comparer
        /// unchanged, and the base class then applies the sort order.
        /// </summary>
        public override int Compare(object a, object b)
        {
            ListViewItem itemA = a as ListViewItem;
            if(itemA == null) return 0;
            ListViewItem itemB = b as ListViewItem;
            if(itemB == null) return 0;

            return base.Compare(itemA.SubItems[this.Column].Tag, itemB.SubItems[this.Column].Tag);
        }
    }

    #endregion ListViewSorter
}
