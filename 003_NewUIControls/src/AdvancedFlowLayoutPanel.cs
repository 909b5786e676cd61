/*
 * Supplies event data for scroll bar visibility, with two fixed flags and one settable layout
 * flag, and a flow layout panel that paints through a double buffer and skips painting while
 * BeginInit has been called and EndInit has not.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace NewUIControls
{
	public class ScrollPanelVisibleArgs : EventArgs
	{
		private bool _isVisibleHorizontal, _isVisibleVertical;
		/// <summary>
		/// Not set by the constructor, so it starts false until a receiver sets it.
		/// </summary>
		private bool _isNeedRecalculateLayout;

		public ScrollPanelVisibleArgs(bool isVisibleHorizontal, bool isVisibleVertical )
		{
			_isVisibleHorizontal = isVisibleHorizontal;
			_isVisibleVertical = isVisibleVertical;
		}

		public Boolean IsNeedRecalculateLayout
		{
			get { return _isNeedRecalculateLayout; }
			set { _isNeedRecalculateLayout = value; }
		}

		public bool IsVisibleHorizontal
		{
			get { return _isVisibleHorizontal; }
		}

		public bool IsVisibleVertical
		{
			get { return _isVisibleVertical; }
		}
	}

	public class AdvancedFlowLayoutPanel : FlowLayoutPanel, ISupportInitialize
	{
		private bool _isInit;

		public AdvancedFlowLayoutPanel()
		{
			SetStyle( ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true );
		}

		public bool IsInit
		{
			get { return _isInit; }
		}

		#region ISupportInitialize Members

		public void BeginInit()
		{
			_isInit = true;
		}

		/// <summary>
		/// Only clears the flag; nothing is invalidated, so paints skipped during init appear only
		/// at the next repaint.
		/// </summary>
		public void EndInit()
		{
			_isInit = false;
		}

		#endregion

		protected override void OnPaintBackground( PaintEventArgs e )
		{
			if ( IsInit ) return;
			base.OnPaintBackground( e );
		}

		protected override void OnPaint( PaintEventArgs e )
		{
			if ( IsInit ) return;
			base.OnPaint( e );
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.ResumeLayout(false);
		}
	}
}
