/*
 * A ListView that sorts by column. SortMediadataList picks a comparer from the column header's Tag
 * text and installs it as the item sorter, switching between ascending and descending on repeated
 * calls for the same column. It also keeps a search keyword per instance and another shared by all
 * instances, a date filter set through Init, and a protected ManualResetEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;

namespace NewUIControls {
	public class AdvancedListView : ListView {

		#region Public Member Method

        private int _lastSortColumn;// 마지막에 정렬된 컬럼 번호

        private string _keyword;// 검색 키워드
        public string Keyword {
            get { return this._keyword; }
            set { this._keyword = value; }
        }

        /// <summary>
        /// Static, so one value is shared by every AdvancedListView in the process.
        /// </summary>
        private static string _currKeyword;
        public static string CurrentKeyword {
            get { return _currKeyword; }
            set { _currKeyword = value; }
        } 

        EDateFilter _dateFormat;

		// 사용자 정의 정렬방식
        SortOrder _sortOrder = SortOrder.Descending;

		/// <summary>
		/// 생성자
		/// </summary>
		public AdvancedListView() {
			InitializeComponent();

            this._lastSortColumn = -1;
            this._dateFormat = EDateFilter.DaysAgo;
            // Created unsignaled; it is protected and readonly so derived lists can wait on or
            // signal it.
            this._eventProcess = new ManualResetEvent(false);
		}

        /// <summary>
        /// 생성자
        /// </summary>
        public AdvancedListView(System.ComponentModel.IContainer container)
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);
            InitializeComponent();

            this._lastSortColumn = -1;
            this._dateFormat = EDateFilter.DaysAgo;
            this._eventProcess = new ManualResetEvent(false);
        }

	    /// <summary>
	    /// Stores the date filter and makes the list visible.
	    /// </summary>
	    public void Init(EDateFilter df){
	        this._dateFormat = df;
            this.Visible = true;
        }

		/// <summary>
		/// 정렬
		/// </summary>
		/// <param name="column">컬럼 번호</param>
		public void SortMediadataList(int column){
			
			// Example: the first call for column 2 sorts ascending, because _lastSortColumn starts
			// at -1. A second call for column 2 sorts descending. A call for column 3 sorts
			// ascending again.
			if (column == this._lastSortColumn) {
                // 같은 컬럼인 경우 Asce, Desc 전환
                this._sortOrder = this._sortOrder.Equals(SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;

			} else {
				this._sortOrder = SortOrder.Ascending;
			}

			/* IComparer 클래스를 호출 */
		    string tag = (string) this.Columns[column].Tag;
		    // A column without a Tag string is not sortable; the method returns without installing
		    // a sorter or recording the column.
		    if (string.IsNullOrEmpty(tag)) {
		        return;
		    }

		    ISortComparer comparer;
		    // Only the tags "String", "Number" and "Date" are accepted; any other tag text throws
		    // ArgumentException.
		    switch (tag) {
		        case "String":
		            comparer = new StringComparer();
		            break;
		        case "Number":
		            comparer = new NumericComparer();
		            break;
		        case "Date":
		            comparer = new DateComparer();
		            break;
		        default:
		            throw new ArgumentException("Cannt sert List");
		    }

            // Setting ListViewItemSorter makes the ListView sort at once. The column comparer
            // reads each item's sub-item Tag text and hands its SortOrder to the chosen comparer
            // before every comparison.
            this.ListViewItemSorter = new ListViewItemComparer(column, comparer) { SortOrder = this._sortOrder };
		    this._lastSortColumn = column;
		}

		public virtual void LoadCategoryDataList(bool refresh) {
		}

		#endregion

		#region Private & Protected Method

        protected readonly System.Threading.ManualResetEvent _eventProcess;

		// InitializeComponent
		private IContainer components = null;

        /// <summary>
        /// Disposes the component container only on an explicit Dispose, not from a finalizer, then
        /// lets the base release the control.
        /// </summary>
        protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent(){
			this.components = new System.ComponentModel.Container();
		}

		#endregion
		

    }
}
