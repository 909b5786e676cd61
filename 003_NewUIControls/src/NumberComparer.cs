using System;
using System.Windows.Forms;

namespace NewUIControls
{
    public sealed class NumberComparer : ComparerBase
    {
        #region Constructors

        public NumberComparer(int column, SortOrder sortOrder) : base(column, sortOrder)
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Empty or null gives false; only the ASCII digits 0 to 9 are accepted.
        /// </summary>
        private bool IsDigit(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] < '0' || value[i] > '9')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Nulls sort before any value, after it when descending. Non-strings, empty strings and
        /// strings with any non-digit character, such as "-5" or "1.5", compare as equal, so only
        /// plain digit strings are ordered numerically.
        /// </summary>
        public override int Compare(object x, object y)
        {
            if (x == null && y == null)
            {
                return 0;
            }

            if ((x == null) && (y != null))
                return ApplySortOrder(-1);
            
            if ((x != null) && (y == null))
                return ApplySortOrder(1);

            string s1 = x as string;
            string s2 = y as string;

            if (IsDigit(s1) && IsDigit(s2))
                return ApplySortOrder(Convert.ToDecimal(s1).CompareTo(Convert.ToDecimal(s2)));

            return 0;
        }

        #endregion

    }
}
