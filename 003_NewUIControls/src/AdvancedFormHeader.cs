/*
 * A skinned title bar control made of a caption label, an optional icon, minimize, maximize,
 * restore and close buttons, and three thin strips along the top edge and the top corners that
 * relay mouse events for resizing. Each element's visibility or enabled state is the AND of a
 * public flag and an internal flag, and each setter pushes that combined result onto the child
 * control. UpdateHeaderState recomputes the height, caption font, close button skin type and close
 * button position. ApplySkin loads skin metrics into fields and then calls UpdateHeaderState. Most
 * events are custom accessors that subscribe handlers to child controls, so one subscription
 * covers the whole header.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using NewUIControls.SkinComponents;
using NewHelpers.Delegates;
using NewUIControls.Design;
using NewUIControls.SkinRenderers;

// ReSharper disable CheckNamespace

namespace NewUIControls
{
	[Designer(typeof(AdvancedFormHeaderDesigner))]
	public class AdvancedFormHeader : AdvancedUserControl
	{
		#region Private variables

		private const int DefDifference = 2;
		private IContainer components;
		private AdvancedButton btnClose;
		private AdvancedButton btnMaximize;
		private AdvancedButton btnRestore;
		private AdvancedButton btnMinimize;
		private AdvancedLabel captionText;
		private AdvancedPicture captionImage;
		private AdvancedDummy topDummy;
		private AdvancedDummy topRightDummy;
		private AdvancedDummy topLeftDummy;

		/// <summary>
		/// Background used while the header is not activated. ApplySkin fills it from the skin's
		/// inactive panel, and the constructor and OnResize keep its FinalSize equal to the control
		/// size.
		/// </summary>
		private readonly AdvancedImageRenderer _inactiveBackgroundRenderer;

		/// <summary>
		/// X is measured leftward from the header's right edge and Y is the top offset. With width
		/// 813 and (20,4), the close button lands at (793,4).
		/// </summary>
		private Point _closeLocationFromRight = new Point(20, 4);

		/// <summary>
		/// Each visibility option comes as a public flag plus an internal flag. The public one is
		/// for form code and the designer; the internal one is set within the assembly, for example
		/// from the skin. The element shows only when both are true.
		/// </summary>
		private bool _isVisibleMinimizeInternal = true;
		private bool _isVisibleMaximizeInternal = true;
		private bool _isVisibleMinimize = true;
		private bool _isVisibleMaximize = true;
		private bool _isVisibleClose = true;
		private bool _isVisibleCloseInternal = true;
		private bool _isVisibleImage = true;
		private bool _isVisibleImageInternal = true;
		private bool _isVisibleText = true;
		private bool _isVisibleTextInternal = true;

		/// <summary>
		/// Enabled flags follow the same public/internal AND rule as the visibility flags.
		/// </summary>
		private bool _isEnabledMaximize = true;
		private bool _isEnabledMinimize = true;
		private bool _isEnabledMaximizeInternal = true;
		private bool _isEnabledMinimizeInternal = true;

		/// <summary>
		/// Selects which of the maximize and restore buttons is shown; the two buttons share one
		/// location.
		/// </summary>
		private bool _isMaximized;

		/// <summary>
		/// Heights applied by UpdateHeaderState for tool and normal mode; a value of zero leaves
		/// Height unchanged.
		/// </summary>
		private int _preferredToolHeight = 24;
		private int _preferredHeight = 26;

		private bool _isToolHeader;

		/// <summary>
		/// Caption text positions with and without a visible icon.
		/// </summary>
		private Point _textLocationWithImage = new Point(34, 4);
		private Point _textLocationWithoutImage = new Point(7, 4);

		/// <summary>
		/// Optional close offsets for tool mode and for the layout without a maximize button; null
		/// falls back to _closeLocationFromRight.
		/// </summary>
		private Point? _closeToolLocationFromRight;
		private Point? _closeOnlyOneLocationFromRight;

		/// <summary>
		/// Chooses between the active and inactive background in GetBackgroundRenderer.
		/// </summary>
		private bool _isActivated = true;

		private bool _isUseCustomText;


		private Size _btnCloseNormalStateSize;
		#endregion

		/// <summary>
		/// Called by UpdateHeaderState without a null check whenever the close button's skin type
		/// changes. It must be assigned before any such change, including one made by setting
		/// IsToolHeader or a maximize visibility flag.
		/// </summary>
		protected internal VoidGeneric<Control> ApplySkinForControl;


		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Releases the designer container only on explicit disposal; the base call handles the
			// control itself.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			btnClose = new AdvancedButton();
			btnMaximize = new AdvancedButton();
			btnRestore = new AdvancedButton();
			btnMinimize = new AdvancedButton();
			captionText = new AdvancedLabel();
			captionImage = new AdvancedPicture();
			topDummy = new AdvancedDummy();
			topRightDummy = new AdvancedDummy();
			topLeftDummy = new AdvancedDummy();
			((ISupportInitialize)btnClose).BeginInit();
			((ISupportInitialize)btnMaximize).BeginInit();
			((ISupportInitialize)btnRestore).BeginInit();
			((ISupportInitialize)btnMinimize).BeginInit();
			((ISupportInitialize)captionImage).BeginInit();
			((ISupportInitialize)this).BeginInit();
			SuspendLayout();
			//
			// btnClose
			//
			btnClose.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			btnClose.BackColor = Color.Transparent;
			btnClose.BlockDefaultKeyBehavior = true;
			btnClose.DisabledColor = Color.DimGray;
			btnClose.IsDefault = false;
			btnClose.Location = new Point(763, 1);
			btnClose.Name = "btnClose";
			btnClose.ScalePadding = new Padding(2);
			btnClose.Size = new Size(17, 17);
			btnClose.SkinControlType = ESkinControlType.FormClose;
			btnClose.TabIndex = 1;
			btnClose.TabStop = false;
			//
			// btnMaximize
			//
			btnMaximize.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			btnMaximize.BackColor = Color.Transparent;
			btnMaximize.BlockDefaultKeyBehavior = true;
			btnMaximize.DisabledColor = Color.DimGray;
			btnMaximize.IsDefault = false;
			btnMaximize.Location = new Point(738, 1);
			btnMaximize.Name = "btnMaximize";
			btnMaximize.ScalePadding = new Padding(2);
			btnMaximize.Size = new Size(17, 17);
			btnMaximize.SkinControlType = ESkinControlType.FormMaximize;
			btnMaximize.TabIndex = 1;
			btnMaximize.TabStop = false;
			//
			// btnRestore
			//
			btnRestore.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			btnRestore.BackColor = Color.Transparent;
			btnRestore.BlockDefaultKeyBehavior = true;
			btnRestore.DisabledColor = Color.DimGray;
			btnRestore.IsDefault = false;
			btnRestore.Location = new Point(738, 1);
			btnRestore.Name = "btnRestore";
			btnRestore.ScalePadding = new Padding(2);
			btnRestore.Size = new Size(17, 17);
			btnRestore.SkinControlType = ESkinControlType.FormRestore;
			btnRestore.TabIndex = 1;
			btnRestore.TabStop = false;
			btnRestore.Visible = false;
			//
			// btnMinimize
			//
			btnMinimize.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
			btnMinimize.BackColor = Color.Transparent;
			btnMinimize.BlockDefaultKeyBehavior = true;
			btnMinimize.DisabledColor = Color.DimGray;
			btnMinimize.IsDefault = false;
			btnMinimize.Location = new Point(712, 1);
			btnMinimize.Name = "btnMinimize";
			btnMinimize.ScalePadding = new Padding(2);
			btnMinimize.Size = new Size(17, 17);
			btnMinimize.SkinControlType = ESkinControlType.FormMinimize;
			btnMinimize.TabIndex = 1;
			btnMinimize.TabStop = false;
			//
			// captionText
			//
			captionText.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
			captionText.BackColor = Color.Transparent;
			captionText.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
			captionText.FontSizeOffset = 0F;
			captionText.ForeColor = Color.White;
			captionText.IsSkinAllowed = false;
			captionText.Location = new Point(7, 4);
			captionText.Name = "captionText";
			captionText.Size = new Size(645, 21);
			captionText.TabIndex = 2;
			captionText.Text = "Advanced form";
			//
			// captionImage
			//
			captionImage.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left)));
			captionImage.BackColor = Color.Transparent;
			captionImage.CustomSkinControlType = null;
			captionImage.Location = new Point(3, 0);
			captionImage.Name = "captionImage";
			captionImage.Size = new Size(24, 24);
			captionImage.SizeMode = PictureBoxSizeMode.Zoom;
			captionImage.TabIndex = 0;
			captionImage.TabStop = false;
			captionImage.Visible = false;
			//
			// topDummy
			//
			topDummy.BackColor = Color.Transparent;
			topDummy.Dock = DockStyle.Top;
			topDummy.Location = new Point(2, 0);
			topDummy.Name = "topDummy";
			topDummy.Size = new Size(809, 1);
			topDummy.TabIndex = 4;
			//
			// topRightDummy
			//
			topRightDummy.BackColor = Color.Transparent;
			topRightDummy.Dock = DockStyle.Right;
			topRightDummy.Location = new Point(811, 0);
			topRightDummy.Name = "topRightDummy";
			topRightDummy.Size = new Size(2, 26);
			topRightDummy.TabIndex = 5;
			//
			// topLeftDummy
			//
			topLeftDummy.BackColor = Color.Transparent;
			topLeftDummy.Dock = DockStyle.Left;
			topLeftDummy.Location = new Point(0, 0);
			topLeftDummy.Name = "topLeftDummy";
			topLeftDummy.Size = new Size(2, 26);
			topLeftDummy.TabIndex = 6;
			//
			// AdvancedFormHeader
			//
			AutoScaleMode = AutoScaleMode.None;
			Controls.Add(topDummy);
			Controls.Add(topRightDummy);
			Controls.Add(topLeftDummy);
			Controls.Add(captionImage);
			Controls.Add(btnClose);
			Controls.Add(btnMaximize);
			Controls.Add(btnRestore);
			Controls.Add(btnMinimize);
			Controls.Add(captionText);
			Name = "AdvancedFormHeader";
			Size = new Size(813, 26);
			((ISupportInitialize)btnClose).EndInit();
			((ISupportInitialize)btnMaximize).EndInit();
			((ISupportInitialize)btnRestore).EndInit();
			((ISupportInitialize)btnMinimize).EndInit();
			((ISupportInitialize)captionImage).EndInit();
			((ISupportInitialize)this).EndInit();
			ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Invalidate forces a repaint so that GetBackgroundRenderer is consulted again and the
		/// active or inactive background is drawn.
		/// </summary>
		[DefaultValue(true)]
		[Browsable(true), Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsActivated
		{
			get { return _isActivated; }
			set
			{
				_isActivated = value;
				Invalidate();
			}
		}

		[Browsable(true), DefaultValue(false), Category("Appearance")]
		public bool IsUseCustomText
		{
			get { return _isUseCustomText; }
			set { _isUseCustomText = value; }
		}
		
		

		/// <summary>
		/// Switching modes changes height, caption font size and close button skin type through
		/// UpdateHeaderState.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsToolHeader
		{
			get { return _isToolHeader; }
			set
			{
				_isToolHeader = value;
				UpdateHeaderState();
			}
		}

		/// <summary>
		/// Setting this reapplies the layout immediately. ApplySkin writes the field directly and
		/// overrides the value whenever the skin supplies a non-zero height.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int PreferredToolHeight
		{
			get { return _preferredToolHeight; }
			set
			{
				_preferredToolHeight = value;
				UpdateHeaderState();
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int PreferredHeight
		{
			get { return _preferredHeight; }
			set
			{
				_preferredHeight = value;
				UpdateHeaderState();
			}
		}

		/// <summary>
		/// Assigning IsVisibleImageInternal to itself reruns its setter, which has no equality
		/// guard, so the caption text moves to the new location right away.
		/// </summary>
		[Browsable(true), DefaultValue(typeof (Size), "7,4"), Category("Appearance")]
		public Point TextLocationWithoutImage
		{
			get { return _textLocationWithoutImage; }
			set
			{
				_textLocationWithoutImage = value;
				IsVisibleImageInternal = IsVisibleImageInternal;
			}
		}

		/// <summary>
		/// Same self-assignment trick as TextLocationWithoutImage, so an icon that is currently
		/// shown moves the text to the new point at once.
		/// </summary>
		[Browsable(true), DefaultValue(typeof (Size), "34,4"), Category("Appearance")]
		public Point TextLocationWithImage
		{
			get { return _textLocationWithImage; }
			set
			{
				_textLocationWithImage = value;
				IsVisibleImageInternal = IsVisibleImageInternal;
			}
		}

		[Browsable(true), DefaultValue(typeof (Size), "4,0"), Category("Appearance")]
		public Point CaptionImageLocation
		{
			get { return captionImage.Location; }
			set { captionImage.Location = value; }
		}

		#region Логика наличия элементов формы

		/// <summary>
		/// Maximize and restore share one enabled result, because only one of them is visible at a
		/// time.
		/// </summary>
		[Browsable(true), DefaultValue(true), Category("Appearance")]
		public bool IsEnabledMaximize
		{
			get { return _isEnabledMaximize; }
			set
			{
				if (_isEnabledMaximize == value)
					return;

				_isEnabledMaximize = value;

				btnMaximize.Enabled = btnRestore.Enabled = IsEnabledMaximizeResult;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool IsEnabledMaximizeInternal
		{
			get { return _isEnabledMaximizeInternal; }
			set
			{
				if (_isEnabledMaximizeInternal == value)
					return;

				_isEnabledMaximizeInternal = value;

				btnMaximize.Enabled = btnRestore.Enabled = IsEnabledMaximizeResult;
			}
		}

		/// <summary>
		/// True only when both the public and the internal maximize flags allow it.
		/// </summary>
		internal bool IsEnabledMaximizeResult
		{
			get { return (_isEnabledMaximize && _isEnabledMaximizeInternal); }
		}

		/// <summary>
		/// Enables minimize only when both the public and the internal flag allow it.
		/// </summary>
		[Browsable(true), DefaultValue(true), Category("Appearance")]
		public bool IsEnabledMinimize
		{
			get { return _isEnabledMinimize; }
			set
			{
				if (_isEnabledMinimize == value)
					return;

				_isEnabledMinimize = value;

				btnMinimize.Enabled = IsEnabledMinimizeResult;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool IsEnabledMinimizeInternal
		{
			get { return _isEnabledMinimizeInternal; }
			set
			{
				if (_isEnabledMinimizeInternal == value)
					return;

				_isEnabledMinimizeInternal = value;

				btnMinimize.Enabled = IsEnabledMinimizeResult;
			}
		}

		internal bool IsEnabledMinimizeResult
		{
			get { return (_isEnabledMinimize && _isEnabledMinimizeInternal); }
		}

		/// <summary>
		/// UpdateHeaderState runs before the button is shown or hidden; the close button layout
		/// itself depends only on the maximize visibility.
		/// </summary>
		[Browsable(true), DefaultValue(true), Category("Appearance")]
		public bool IsVisibleMinimize
		{
			get { return _isVisibleMinimize; }
			set
			{
				if (_isVisibleMinimize == value)
					return;

				_isVisibleMinimize = value;

				UpdateHeaderState();

				btnMinimize.Visible = IsVisibleMinimizeResult;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool IsVisibleMinimizeInternal
		{
			get { return _isVisibleMinimizeInternal; }
			set
			{
				if (_isVisibleMinimizeInternal == value)
					return;

				_isVisibleMinimizeInternal = value;

				UpdateHeaderState();

				btnMinimize.Visible = IsVisibleMinimizeResult;
			}
		}

		[Browsable(false)]
		internal bool IsVisibleMinimizeResult
		{
			get { return _isVisibleMinimize && _isVisibleMinimizeInternal; }
		}

		/// <summary>
		/// UpdateHeaderState runs first because the close type depends on IsVisibleMaximizeResult:
		/// with maximize hidden, a normal header uses FormCloseOnlyOne and its own offset. After
		/// that, maximize or restore is shown according to _isMaximized, and both are hidden when
		/// the result is false.
		/// </summary>
		[Browsable(true), DefaultValue(true), Category("Appearance")]
		public bool IsVisibleMaximize
		{
			get { return _isVisibleMaximize; }
			set
			{
				if (_isVisibleMaximize == value)
					return;

				_isVisibleMaximize = value;

				UpdateHeaderState();

				btnMaximize.Visible = IsVisibleMaximizeResult && !_isMaximized;
				btnRestore.Visible = IsVisibleMaximizeResult && _isMaximized;
			}
		}

		/// <summary>
		/// Internal counterpart of IsVisibleMaximize, with the same ordering of layout before
		/// visibility.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool IsVisibleMaximizeInternal
		{
			get { return _isVisibleMaximizeInternal; }
			set
			{
				if (_isVisibleMaximizeInternal == value)
					return;

				_isVisibleMaximizeInternal = value;

				UpdateHeaderState();

				btnMaximize.Visible = IsVisibleMaximizeResult && !_isMaximized;
				btnRestore.Visible = IsVisibleMaximizeResult && _isMaximized;
			}
		}

		[Browsable(false)]
		internal bool IsVisibleMaximizeResult
		{
			get { return _isVisibleMaximize && _isVisibleMaximizeInternal; }
		}

		/// <summary>
		/// Close visibility does not affect layout, so no UpdateHeaderState call is needed here.
		/// </summary>
		[Browsable(true), DefaultValue(true), Category("Appearance")]
		public bool IsVisibleClose
		{
			get { return _isVisibleClose; }
			set
			{
				if (_isVisibleClose == value)
					return;

				_isVisibleClose = value;


				btnClose.Visible = IsVisibleCloseResult;

			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool IsVisibleCloseInternal
		{
			get { return _isVisibleCloseInternal; }
			set
			{
				if (_isVisibleCloseInternal == value)
					return;

				_isVisibleCloseInternal = value;

				btnClose.Visible = IsVisibleCloseResult;
			}
		}

		[Browsable(false)]
		internal bool IsVisibleCloseResult
		{
			get { return _isVisibleClose && _isVisibleCloseInternal; }
		}

		/// <summary>
		/// No equality guard. The icon is shown and the text moved to TextLocationWithImage only
		/// when this flag is true and an image is set; otherwise the icon is hidden and the text
		/// uses TextLocationWithoutImage.
		/// </summary>
		[Browsable(true), DefaultValue(true), Category("Appearance")]
		public bool IsVisibleImage
		{
			get { return _isVisibleImage; }
			set
			{
				_isVisibleImage = value;

				if (_isVisibleImage && captionImage.Image != null)
				{
					captionText.Location = TextLocationWithImage;
					captionImage.Visible = true;
				}
				else
				{
					captionText.Location = TextLocationWithoutImage;
					captionImage.Visible = false;
				}
			}
		}

		/// <summary>
		/// Because there is no equality guard, assigning the current value reapplies the icon and
		/// text layout. The location setters, CaptionImage and ApplySkin all rely on this.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool IsVisibleImageInternal
		{
			get { return _isVisibleImageInternal; }
			set
			{
				_isVisibleImageInternal = value;

				if (IsVisibleImageResult && captionImage.Image != null)
				{
					captionText.Location = TextLocationWithImage;
					captionImage.Visible = true;
				}
				else
				{
					captionText.Location = TextLocationWithoutImage;
					captionImage.Visible = false;
				}
			}
		}

		internal bool IsVisibleImageResult
		{
			get
			{
				return _isVisibleImage && _isVisibleImageInternal;
			}
		}

		/// <summary>
		/// Caption label visibility follows the combined public and internal result.
		/// </summary>
		[Browsable(true), DefaultValue(true), Category("Appearance")]
		public bool IsVisibleText
		{
			get { return _isVisibleText; }
			set
			{
				if (_isVisibleText == value)
					return;

				_isVisibleText = value;

				captionText.Visible = IsVisibleTextResult;
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		internal bool IsVisibleTextInternal
		{
			get { return _isVisibleTextInternal; }
			set
			{
				if (_isVisibleTextInternal == value)
					return;

				_isVisibleTextInternal = value;

				captionText.Visible = IsVisibleTextResult;
			}
		}

		[Browsable(false)]
		internal bool IsVisibleTextResult
		{
			get { return _isVisibleText && _isVisibleTextInternal; }
		}

		#endregion

		/// <summary>
		/// Swaps the maximize and restore buttons only when the state actually changes. If the
		/// button for the new state is already visible, both are left as they are.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsMaximized
		{
			get { return _isMaximized; }
			set
			{
				if (_isMaximized == value)
					return;

				_isMaximized = value;

				if (_isMaximized)
				{
					if (!btnRestore.Visible)
					{
						btnRestore.Visible = true;
						btnMaximize.Visible = false;
					}
				}
				else
				{
					if (!btnMaximize.Visible)
					{
						btnMaximize.Visible = true;
						btnRestore.Visible = false;
					}
				}
			}
		}

		/// <summary>
		/// Picks one of three layouts. Tool mode uses the tool height, a 9pt font, FormCloseTool
		/// and the tool offset. Normal mode with maximize visible uses FormClose and the default
		/// offset. Normal mode without maximize uses FormCloseOnlyOne and its own offset.
		/// </summary>
		private void UpdateHeaderState()
		{
			int newHeight;

			ESkinControlType findCloseElemetType= btnClose.SkinControlType;
			ESkinControlType newCloseElemetType;

			Point currentPosition = btnClose.Location;
			Point findClosePtFromRight;
			Point newClosePosition;

			if (_isToolHeader)
			{
				newHeight = _preferredToolHeight;

				newCloseElemetType = ESkinControlType.FormCloseTool;
				
				// A new Font is built from the current family at regular style, so any other style
				// set on the caption is replaced.
				CaptionFont = new Font(CaptionFont.FontFamily, 9f);

				findClosePtFromRight = _closeToolLocationFromRight ?? _closeLocationFromRight;
			}
			else
			{
				newHeight = _preferredHeight;
				CaptionFont = new Font(CaptionFont.FontFamily, 9.75f);

				if(IsVisibleMaximizeResult)
				{
					newCloseElemetType = ESkinControlType.FormClose;
					findClosePtFromRight = _closeLocationFromRight;
				}
				else
				{
					newCloseElemetType = ESkinControlType.FormCloseOnlyOne;
					findClosePtFromRight = _closeOnlyOneLocationFromRight ?? _closeLocationFromRight;
				}
			}

			// Re-skinning runs only when the type differs, after which the button takes the state
			// size of its new skin.
			if(findCloseElemetType!=newCloseElemetType)
			{
				btnClose.SkinControlType = newCloseElemetType;
				ApplySkinForControl(btnClose);
				btnClose.Size = btnClose.StateSize;
			}
			
			// The position is taken from the current Width, so call this after the width is final.
			// With Width 813 and offset (20,4), the result is (793,4).
			newClosePosition = new Point(Width - findClosePtFromRight.X, findClosePtFromRight.Y);

			if (currentPosition != newClosePosition)
				btnClose.Location = newClosePosition;

			// A zero height, for example one left by a skin that gave none, keeps the current
			// Height.
			if (newHeight != 0)
				Height = newHeight;
		}

		public AdvancedFormHeader()
		{
			// The renderer must exist before InitializeComponent, because setting Size there
			// raises OnResize, which writes FinalSize on this renderer.
			_inactiveBackgroundRenderer = new AdvancedImageRenderer();
			_inactiveBackgroundRenderer.FinalSize = Size;

			SetStyle(ControlStyles.Selectable, false);

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Set after InitializeComponent so the child controls already exist when the skin type
			// is assigned.
			SkinControlType = ESkinControlType.FormHeader;

			BackColor = Color.Transparent;
			SetStyle(ControlStyles.Selectable, false);
		}

		/// <summary>
		/// The inactive renderer is used only when the header is not activated and that renderer
		/// has a skin image; otherwise the base background is used.
		/// </summary>
		protected override AdvancedImageRenderer GetBackgroundRenderer()
		{
			if (IsActivated || _inactiveBackgroundRenderer == null || !_inactiveBackgroundRenderer.HasAnySkinImage)
				return base.GetBackgroundRenderer();

			return _inactiveBackgroundRenderer;
		}

		[DefaultValue(ESkinControlType.FormHeader)]
		[Category("Skin Properties")]
		[Browsable(true)]
		public override ESkinControlType SkinControlType
		{
			get { return base.SkinControlType; }
			set
			{
				base.SkinControlType = value;
			}
		}

		/// <summary>
		/// Does nothing unless the skin is an AdvancedSkinFormHeader. Metrics are stored in fields
		/// first and then applied once through UpdateHeaderState, and the buttons are placed
		/// relative to the current Width.
		/// </summary>
		public override void ApplySkin(AdvancedSkinControl skinControl)
		{
			AdvancedSkinFormHeader skin = skinControl as AdvancedSkinFormHeader;
			if (skin != null)
			{
				base.ApplySkin(skin.BackroundSkinPanel);

				AdvancedSkinPictureEx inactivepanel = skin.BackroundSkinPanelInactive;
				if (inactivepanel != null)
				{
					// BeginInit and EndInit bracket the batch of renderer property changes.
					_inactiveBackgroundRenderer.BeginInit();
					_inactiveBackgroundRenderer.DefaultSkinImage = inactivepanel.ImageRenderer.DefaultSkinImage;
					_inactiveBackgroundRenderer.ControlName = inactivepanel.ControlName;
					_inactiveBackgroundRenderer.SetNotResizedItems(inactivepanel.ImageRenderer);
					if (inactivepanel.SimpleBackgroundColor != null)
						_inactiveBackgroundRenderer.SimpleBackgroundColor = inactivepanel.SimpleBackgroundColor;
					_inactiveBackgroundRenderer.IsAllowSimpleOptimization = inactivepanel.IsAllowSimpleOptimization;
					_inactiveBackgroundRenderer.IsDirectDraw = inactivepanel.IsDirectDraw;
					_inactiveBackgroundRenderer.EndInit();
				}

				// A zero value from the skin keeps the previous height.
				if (skin.PreferredHeight != 0)
					_preferredHeight = skin.PreferredHeight;

				if (skin.PreferredToolHeight != 0)
					_preferredToolHeight = skin.PreferredToolHeight;

				BtnCloseStateSize = skin.BtnCloseNormalSize;

				_closeLocationFromRight = skin.CloseLocationFromRight;
				_closeToolLocationFromRight = skin.CloseToolLocationFromRight;
				_closeOnlyOneLocationFromRight = skin.CloseOnlyOneLocationFromRight;
				UpdateHeaderState();

				// With Width 813 and MinimizeLocationFromRight (101,1), minimize goes to (712,1).
				// The Top|Right anchor keeps this distance when the header is resized later.
				btnMinimize.Location = new Point(Width - skin.MinimizeLocationFromRight.X, skin.MinimizeLocationFromRight.Y);
				btnMaximize.Location = btnRestore.Location = new Point(Width - skin.MaximizeLocationFromRight.X, skin.MaximizeLocationFromRight.Y);

				// These internal flags combine with the public ones. IsVisibleImageInternal also
				// repositions the text using the old text locations.
				IsVisibleTextInternal = skin.IsShowText;
				IsVisibleImageInternal = skin.IsShowIcon;

				CaptionImageLocation = skin.CaptionImageLocation;
				// Setting the text locations after the icon visibility makes each setter re-place
				// the caption for the current icon state.
				TextLocationWithImage = skin.TextLocationWithImage;
				TextLocationWithoutImage = skin.TextLocationWithoutImage;
			}
		}

		/// <summary>
		/// Raised from OnMouseDown before the base MouseDown handlers run.
		/// </summary>
		internal event EventHandler BeforeMouseDown;

		private void OnBeforeMouseDown(EventArgs e)
		{
			if (BeforeMouseDown != null)
				BeforeMouseDown(this, e);
		}

		#region События

		/// <summary>
		/// The top strip is 1 px high and the corner strips are 2 px wide, all docked to the edges,
		/// so these events fire only near the header border.
		/// </summary>
		[Category("Resize logic")]
		public event EventHandler TopResizeElementMouseEnter
		{
			add { topDummy.MouseEnter += value; }
			remove { topDummy.MouseEnter -= value; }
		}
		[Category("Resize logic")]
		public event EventHandler TopLeftResizeElementMouseEnter
		{
			add { topLeftDummy.MouseEnter += value; }
			remove { topLeftDummy.MouseEnter -= value; }
		}
		/// <summary>
		/// Subscribes to the header's own BeforeMouseDown and to each child's, so a press anywhere
		/// on the header, including the buttons, reaches the handler before normal MouseDown
		/// processing.
		/// </summary>
		internal event EventHandler HeaderBeforeMouseDown
		{
			add
			{
				BeforeMouseDown += value;
				captionText.BeforeMouseDown += value;
				captionImage.BeforeMouseDown += value;
				btnMinimize.BeforeMouseDown += value;
				btnMaximize.BeforeMouseDown += value;
				btnRestore.BeforeMouseDown += value;
				btnClose.BeforeMouseDown += value;
			}
			remove
			{
				BeforeMouseDown -= value;
				captionText.BeforeMouseDown -= value;
				captionImage.BeforeMouseDown -= value;
				btnMinimize.BeforeMouseDown -= value;
				btnMaximize.BeforeMouseDown -= value;
				btnRestore.BeforeMouseDown -= value;
				btnClose.BeforeMouseDown -= value;
			}
		}
		[Category("Resize logic")]
		public event EventHandler TopRightResizeElementMouseEnter
		{
			add { topRightDummy.MouseEnter += value; }
			remove { topRightDummy.MouseEnter -= value; }
		}
		/// <summary>
		/// One subscription attaches to all three edge strips; the matching remove accessor
		/// detaches from the same three.
		/// </summary>
		[Category("Resize logic")]
		public event EventHandler ResizeElementMouseLeave
		{
			add
			{
				topRightDummy.MouseLeave += value;
				topLeftDummy.MouseLeave += value;
				topDummy.MouseLeave += value;
			}
			remove
			{
				topRightDummy.MouseLeave -= value;
				topLeftDummy.MouseLeave -= value;
				topDummy.MouseLeave -= value;
			}
		}
		[Category("Resize logic")]
		public event MouseEventHandler ResizeElementMouseDown
		{
			add
			{
				topRightDummy.MouseDown += value;
				topLeftDummy.MouseDown += value;
				topDummy.MouseDown += value;
			}
			remove
			{
				topRightDummy.MouseDown -= value;
				topLeftDummy.MouseDown -= value;
				topDummy.MouseDown -= value;
			}
		}
		[Category("Resize logic")]
		public event MouseEventHandler ResizeElementMouseMove
		{
			add
			{
				topRightDummy.MouseMove += value;
				topLeftDummy.MouseMove += value;
				topDummy.MouseMove += value;
			}
			remove
			{
				topRightDummy.MouseMove -= value;
				topLeftDummy.MouseMove -= value;
				topDummy.MouseMove -= value;
			}
		}
		[Category("Resize logic")]
		public event MouseEventHandler ResizeElementMouseUp
		{
			add
			{
				topRightDummy.MouseUp += value;
				topLeftDummy.MouseUp += value;
				topDummy.MouseUp += value;
			}
			remove
			{
				topRightDummy.MouseUp -= value;
				topLeftDummy.MouseUp -= value;
				topDummy.MouseUp -= value;
			}
		}
		[Category("Buttons behaviour")]
		public event EventHandler MinimizeClick
		{
			add { btnMinimize.Click += value; }
			remove { btnMinimize.Click -= value; }
		}
		/// <summary>
		/// A single handler serves both maximize and restore.
		/// </summary>
		[Category("Buttons behaviour")]
		public event EventHandler MaximizeRestoreClick
		{
			add
			{
				btnRestore.Click += value;
				btnMaximize.Click += value;
			}
			remove
			{
				btnRestore.Click -= value;
				btnMaximize.Click -= value;
			}
		}
		[Category("Buttons behaviour")]
		public event EventHandler CloseClick
		{
			add { btnClose.Click += value; }
			remove { btnClose.Click -= value; }
		}

		/// <summary>
		/// Covers the header surface and caption children but not the buttons.
		/// </summary>
		public event MouseEventHandler HeaderMouseDoubleClick
		{
			add
			{
				MouseDoubleClick += value;
				captionText.MouseDoubleClick += value;
				captionImage.MouseDoubleClick += value;
			}
			remove
			{
				MouseDoubleClick -= value;
				captionText.MouseDoubleClick -= value;
				captionImage.MouseDoubleClick -= value;
			}
		}

		public event MouseEventHandler HeaderMouseDown
		{
			add
			{
				MouseDown += value;
				captionText.MouseDown += value;
				captionImage.MouseDown += value;
			}
			remove
			{
				MouseDown -= value;
				captionText.MouseDown -= value;
				captionImage.MouseDown -= value;
			}
		}

		/// <summary>
		/// Unlike HeaderMouseDown and HeaderMouseMove, this also subscribes to the four buttons, so
		/// a release over a button still reaches the handler.
		/// </summary>
		public event MouseEventHandler HeaderMouseUp
		{
			add
			{
				MouseUp += value;
				captionText.MouseUp += value;
				captionImage.MouseUp += value;
				btnMinimize.MouseUp += value;
				btnMaximize.MouseUp += value;
				btnRestore.MouseUp += value;
				btnClose.MouseUp += value;
			}
			remove
			{
				MouseUp -= value;
				captionText.MouseUp -= value;
				captionImage.MouseUp -= value;
				btnMinimize.MouseUp -= value;
				btnMaximize.MouseUp -= value;
				btnRestore.MouseUp -= value;
				btnClose.MouseUp -= value;
			}
		}

		public event MouseEventHandler HeaderMouseMove
		{
			add
			{
				MouseMove += value;
				captionText.MouseMove += value;
				captionImage.MouseMove += value;
			}
			remove
			{
				MouseMove -= value;
				captionText.MouseMove -= value;
				captionImage.MouseMove -= value;
			}
		}


		#endregion

		/// <summary>
		/// Setting an image also sets the internal icon visibility: null hides the icon and moves
		/// the text to TextLocationWithoutImage, overriding the value that ApplySkin took from the
		/// skin.
		/// </summary>
		[DefaultValue((String) null)]
		public Image CaptionImage
		{
			get { return captionImage.Image; }
			set
			{
				captionImage.Image = value;
				IsVisibleImageInternal = value != null;
			}
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Keeps the inactive background the same size as the header.
			_inactiveBackgroundRenderer.FinalSize= Size;
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Raised before the base call, so BeforeMouseDown handlers run ahead of MouseDown
			// handlers.
			OnBeforeMouseDown(e);
			base.OnMouseDown(e);
		}

		[Browsable(false)]
		public Image SkinImage
		{
			get { return CaptionImage; }
		}

		/// <summary>
		/// Reads and writes the caption label's text, not the header control's own Text.
		/// </summary>
		[Browsable(true), DefaultValue("Advanced Form")]
		public String Text
		{
			get { return captionText.Text; }
			set { captionText.Text = value; }
		}

		private Size BtnCloseSize
		{
			set { btnClose.Size = value; }
		}

		private Size BtnCloseStateSize
		{
			get { return _btnCloseNormalStateSize; }
			set { _btnCloseNormalStateSize = value; }
		}

		/// <summary>
		/// UpdateHeaderState reads the font family from here when it rebuilds the caption font.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		private Font CaptionFont
		{
			get { return captionText.Font; }
			set { captionText.Font = value; }
		}
	}
}
