using System;
using System.Windows.Forms;

namespace NewUIControls {
	/// <summary>
	/// 값 비교 함수
	/// </summary>
	public sealed class TextComparer : ComparerBase {
		/// <summary>
		/// 생성 함수
		/// </summary>
		/// <param name="column">컬럼</param>
		/// <param name="sortOrder">정렬</param>
		public TextComparer(int column, SortOrder sortOrder) : base(column, sortOrder) {}

		/// <summary>
		/// 정렬 함수
		/// </summary>
		/// <param name="x">X</param>
		/// <param name="y">Y</param>
		/// <returns>같으면 0, 다르면 1, 음수</returns>
		public override int Compare(object x, object y) {
			// Values that are not strings become null and are handled as empty.
			string _x = x as string;
			string _y = y as string;

            if (string.IsNullOrEmpty(_x) && string.IsNullOrEmpty(_y))
            {
                return 0;
            }
            // With one side empty, the string comparison against "" is swapped for descending
            // order, so empty values sort first when ascending and last when descending.
            if (string.IsNullOrEmpty(_x))
            {
                if (!SortOrder.Equals(SortOrder.Ascending))
                {
                    return string.Compare(_y, "");
                }
                return string.Compare("", _y);
            }
            if (string.IsNullOrEmpty(_y))
            {
                if (!SortOrder.Equals(SortOrder.Ascending))
                {
                    return string.Compare("", _x);
                }
                return string.Compare(_x, "");
            }

		    // Non-empty values are compared culture-sensitively; the comparison is swapped for
		    // descending order.
		    if (!SortOrder.Equals(SortOrder.Ascending))
		    {
		        return _y.CompareTo(_x);
		    }
		    return _x.CompareTo(_y);
		}
	}
}
