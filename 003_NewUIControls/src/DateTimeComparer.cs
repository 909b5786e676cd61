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
            object x0 = x;
            object y0 = y;

            if(x0 == null && y0 == null)
            {
                return 0;
            }
            if(x0 == null)
            {
                return ApplySortOrder(-1);
            }
            if(y0 == null)
            {
                return ApplySortOrder(1);
            }

            // Non-null values must convert to DateTime, otherwise Convert throws.
            return ApplySortOrder(Convert.ToDateTime(x0).CompareTo(Convert.ToDateTime(y0)));
        }
        #endregion
    }
}
