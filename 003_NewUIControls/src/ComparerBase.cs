using System.Windows.Forms;
using System.Collections;

namespace NewUIControls {
	/// <summary>
	/// IComparer 함수 처럼 
	/// 정렬을 도와주는 함수 클래스 
	/// </summary>
	public abstract class ComparerBase : IComparer {
		// 실제 SORT 한 컬럼 번호
		private readonly int _column;
		// Order
		private readonly SortOrder _sortOrder;

		/// <summary>
		/// 실제 컬럼을 리턴 합니다.
		/// </summary>
		public int SortColumn {
			get{
				return _column;
			}
		}

		/// <summary>
		/// 오름, 내림차순 구분 함수
		/// </summary>
		public SortOrder SortOrder {
			get{
				return _sortOrder;
			}
		}

		/// <summary>
		/// 호출 함수
		/// </summary>
		/// <param name="column">컬럼</param>
		/// <param name="sortOrder">정렬 순서</param>
		protected ComparerBase(int column, SortOrder sortOrder) {
			_column = column;
			_sortOrder = sortOrder;
		}

		/// <summary>
		/// Derived classes must honor SortOrder themselves; the base does not reverse results.
		/// </summary>
		public abstract int Compare(object x, object y);

		/// <summary>
		/// Reverses an ascending result for descending order.
		/// </summary>
		protected int ApplySortOrder(int result) {
			return _sortOrder == SortOrder.Descending ? -result : result;
		}
	}
}
