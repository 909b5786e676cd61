using System;
using System.Windows.Forms;

namespace NewUIControls
{
    /// <summary>
    /// Orders list column values as dates; nulls sort before any date, after it when descending.
    /// </summary>
    public sealed class DateTimeComparer : ComparerBase
    {
        public DateTimeComparer(int column, SortOrder sortOrder) : base(column, sortOrder)
        {
        }

        #region IComparer Members

        public override int Compare(object x, object y)
        {
            if(x == null && y == null)
            {
                return 0;
            }
            if(x == null)
            {
                return ApplySortOrder(-1);
            }
            if(y == null)
            {
                return ApplySortOrder(1);
            }

            // Non-null values must convert to DateTime, otherwise Convert throws.
            return ApplySortOrder(Convert.ToDateTime(x).CompareTo(Convert.ToDateTime(y)));
        }
        #endregion
    }
}
