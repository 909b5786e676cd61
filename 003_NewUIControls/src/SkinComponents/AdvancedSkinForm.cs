/*
 * Holds form-level skin settings: corner values for the top left, top right and bottom sides, top
 * and bottom opacity mask images, switches for opening and closing animation with a speed, and two
 * three-state switches for a bottom line and for dimming. It reports itself as
 * ESkinControlType.Form through the ControlType override. Every property only stores and returns
 * its field, so any effect comes from code that reads them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace NewUIControls.SkinComponents
{
	public class AdvancedSkinForm : AdvancedSkinControl
	{
		#region Fields
		private int _topCornerRightSideValue = 4;
		private int _topCornerLeftSideValue = 4;

		private Image _topOpacityMask;
		private Image _bottomOpacityMask;

		private bool _isAnimateClosing = true;
		private bool _isAnimateOpening = true;

		private int _bottomCornerSideValue;
		private int _animationSpeed = 45;

		/// <summary>
		/// Nullable, so null is the default third state and can be told apart from an explicit
		/// false.
		/// </summary>
		private bool? _isShowBottomLine;
		private bool? _isShowDim;
		#endregion

		#region Properties

		public bool? IsShowBottomLine
		{
			get { return _isShowBottomLine; }
			set { _isShowBottomLine = value; }
		}



		public Image TopOpacityMask
		{
			get { return _topOpacityMask; }
			set { _topOpacityMask = value; }
		}

		public Image BottomOpacityMask
		{
			get { return _bottomOpacityMask; }
			set { _bottomOpacityMask = value; }
		}

		public int TopCornerLeftSideValue
		{
			get { return _topCornerLeftSideValue; }
			set { _topCornerLeftSideValue = value; }
		}

		public int TopCornerRightSideValue
		{
			get { return _topCornerRightSideValue; }
			set { _topCornerRightSideValue = value; }
		}

		public int BottomCornerSideValue
		{
			get { return _bottomCornerSideValue; }
			set { _bottomCornerSideValue = value; }
		}

		public bool IsAnimateClosing
		{
			get { return _isAnimateClosing; }
			set { _isAnimateClosing = value; }
		}

		public bool IsAnimateOpening
		{
			get { return _isAnimateOpening; }
			set { _isAnimateOpening = value; }
		}

		public bool? IsShowDim
		{
			get { return _isShowDim; }
			set { _isShowDim = value; }
		}

		public int AnimationSpeed
		{
			get { return _animationSpeed; }
			set { _animationSpeed = value; }
		}
		#endregion

		#region Overrides of AdvancedSkinControl
		protected override ESkinControlType ControlType
		{
			get { return ESkinControlType.Form; }
		}
		#endregion
	}
}
