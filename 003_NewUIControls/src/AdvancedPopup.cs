/*
 * Shows a caller-supplied control in a borderless, optionally shadowed popup window next to a
 * parent control, and closes it when the window loses activation. Show copies the shadow setting
 * into a static field, then creates or reuses an AdvancedPopupForm. It then calls UpdateContent,
 * CheckLocation and Display in that order: the content sets the size, the location uses that size,
 * and only then is the window shown. The nested form reads the owner's private fields directly and
 * reports back through OnDropDown and OnDropDownClosed. With KeepForm one form is hidden and
 * reused; otherwise each Show builds a new form and closing ends it through DoClose.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace NewUIControls
{
		public class AdvancedPopup : Component
		{
			#region Fields
		/// <summary>
		/// When true, one form is created lazily through Form, kept across Show calls and only
		/// hidden on close; when false, Show builds a new form each time and Close ends it through
		/// DoClose.
		/// </summary>
		private bool _keepForm;
		private bool _resizable;
		private Control _userControl;
		private Control _parent;
		/// <summary>
		/// Read by ReLocate only for the bound placements, where it replaces the parent-relative
		/// position, so it is in screen coordinates.
		/// </summary>
		private Rectangle _boundedRectangle;
		/// <summary>
		/// Requested placement; the form works on its own copy in mPlacement, which CheckLocation
		/// may flip to stay on screen, while this field keeps the value as set.
		/// </summary>
		private EPlacement _placement = EPlacement.BottomLeft;
		private Color _borderColor = Color.DarkGray;
		private int _horizontalOffset;
		private int _verticalOffset;
		private bool _showShadow = true;
		private string _customSkinControlType = ESkinControlType.FormPopup.ToString();
		private bool _isSkinAllowed = true;
		/// <summary>
		/// Length of the opening animation in milliseconds; zero or less makes CheckLocation jump
		/// straight to the final bounds.
		/// </summary>
		private int _animationSpeed;

		/// <summary>
		/// Null until the first Show, or the first Form access when KeepForm is set; DoClose sets
		/// it back to null.
		/// </summary>
		private AdvancedPopupForm _form; 
		internal PictureBox CornerPicture;
			#endregion

			#region Ctor
			public AdvancedPopup()
				: this(null, null)
			{
				
			}

			public AdvancedPopup(Control userControl, Control parent)
				: this(false, userControl, parent)
			{
				
			}

			/// <summary>
			/// _keepForm must be assigned before UserControl, because that setter checks KeepForm
			/// and may create the form and load the control at once, which calls FindForm on the
			/// parent.
			/// </summary>
			public AdvancedPopup(bool keepForm, Control userControl, Control parent)
			{
				_keepForm = keepForm;
				_parent = parent;
				UserControl = userControl;
			}
			#endregion

			#region Dispose
			// The form is disposed with the popup, not from the finalizer thread, where it may
			// already be finalized itself.
			protected override void Dispose(bool disposing)
			{
				if (disposing && _form != null)
				{
					_form.Dispose();
				}
				base.Dispose(disposing);
			} 
			#endregion

			#region Methods
			/// <summary>
			/// The static shadow flag is set before any new form is built, so its CreateParams sees
			/// this popup's value; UpdateContent fixes the size that CheckLocation positions, and
			/// Display shows the form last.
			/// </summary>
			public void Show()
			{
				AdvancedPopupForm.mShowShadow = _showShadow;

				if (!KeepForm)
				{ 
				   InitialyseForm();
				}
				
				AdvancedPopupForm form = (AdvancedPopupForm)Form;
				form.UpdateContent();
				form.CheckLocation();
				form.Display();
			}

			/// <summary>
			/// Builds a fresh form, copies the skin settings and forces the skin to apply, as the
			/// Form getter does for a kept form.
			/// </summary>
			private void InitialyseForm()
			{
				_form = new AdvancedPopupForm(this);
				_form.CustomSkinControlType = CustomSkinControlType;
				_form.IsSkinAllowed = IsSkinAllowed;
				_form.advancedSkinManager.ForceApplySkin();
			}

			private void InitializeComponent()
			{
				System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AdvancedPopup));
				this.CornerPicture = new System.Windows.Forms.PictureBox();
				// 
				// CornerPicture
				// 
				this.CornerPicture.Image = ((System.Drawing.Image)(resources.GetObject("CornerPicture.Image")));
				this.CornerPicture.Location = new System.Drawing.Point(17, 17);
				this.CornerPicture.Name = "CornerPicture";
				this.CornerPicture.TabIndex = 0;
				this.CornerPicture.TabStop = false;
			}
		
			/// <summary>
			/// A kept form is only hidden, so its content survives for the next Show; otherwise
			/// DoClose raises DropDownClosed, detaches the user control and closes the window. With
			/// no form open nothing happens.
			/// </summary>
			public void Close()
			{
				if (_form != null)
				{
					if (KeepForm)
					{
						_form.Hide();
					}
					else
					{
					lock (_lockObj)
					{
							// Checked again inside the lock because DoClose sets _form to null, so
							// a caller that waited on the lock finds nothing left to close.
							if (_form != null)
					{
							_form.DoClose();
				}
					}
				}
			}
				}



#endregion
			#region Events & Handlers

			#region DropDown
			public delegate void DropDownEventHandler(object Sender, EventArgs e);

			public event DropDownEventHandler DropDown;

			/// <summary>
			/// Raised by the form's Display right after the window is shown, with the parent
			/// control as sender.
			/// </summary>
			protected virtual void OnDropDown(object Sender, EventArgs e)
			{
				if(DropDown != null)
				{
					DropDown(Sender, e);
				}
			}
			#endregion

			#region DropDownClosed
			public delegate void DropDownClosedEventHandler(object Sender, EventArgs e);

			public event DropDownClosedEventHandler DropDownClosed;

			/// <summary>
			/// Raised with the parent as sender by DoClose, or by OnVisibleChanged when a kept form
			/// is hidden.
			/// </summary>
			protected virtual void OnDropDownClosed(object Sender, EventArgs e)
			{
				if(DropDownClosed != null)
				{
					DropDownClosed(Sender, e);
				}
			} 
		#endregion

#endregion

			#region Sub Classes
			#region AdvancedPopupForm Class

			/// <summary>
			/// Borderless window with no taskbar entry that hosts the user control, computes its
			/// own screen bounds from the owner's settings and animates into them.
			/// </summary>
			private class AdvancedPopupForm : AdvancedForm
			{
				#region Consts
				private const int BORDER_MARGIN = 0;
				private const int CS_DROPSHADOW = 131072;
				#endregion
				#region Fields

				/// <summary>
				/// Static, so shared by every popup form; Show sets it just before a form is built
				/// and CreateParams reads it when the handle is created.
				/// </summary>
				public static bool mShowShadow;
				/// <summary>
				/// Set once deactivation has decided to close, so a further OnDeactivate during
				/// closing does nothing; cleared whenever the form becomes visible.
				/// </summary>
				private bool mClosing;
				#region Animation fields
				
				private Timer mTimer;
				/// <summary>
				/// Size of the user control when loaded; AnimateForm scales from it and DoClose
				/// restores the control to it.
				/// </summary>
				private Size mControlSize;
				private Size mWindowSize;
				private Point mNormalPos;
				/// <summary>
				/// Bounds of the current animation frame; OnLoad applies them again when the form
				/// first loads.
				/// </summary>
				private Rectangle mCurrentBounds;
				private EPlacement mPlacement;
				private readonly AdvancedPopup _advancedPopup;
				private DateTime mTimerStarted;
				private double mProgress;

				#endregion
				#endregion

				#region Events & Handlers
				#region DropDown
				public delegate void DropDownEventHandler(object Sender, EventArgs e);

				public event DropDownEventHandler DropDown;
				#endregion

				#region DropDownClosed
				public delegate void DropDownClosedEventHandler(object Sender, EventArgs e);

				public event DropDownClosedEventHandler DropDownClosed;
				#endregion 
				#endregion

				#region Constructor

				public AdvancedPopupForm(AdvancedPopup advancedPopup)
					: base()
				{
					_advancedPopup = advancedPopup;
					AdvancedFormBorderStyle = EAdvancedFormBorderStyle.None;
					TopOpacityMask = null;
					StartPosition = FormStartPosition.Manual;
					ShowInTaskbar = false;
					DockPadding.All = BORDER_MARGIN;
					mPlacement = _advancedPopup._placement;
				}

				#endregion

				#region Private methods
				/// <summary>
				/// Loads the owner's control into ContentPanel and sizes the form to it. If the
				/// panel already holds the same control at the recorded size, only the placement is
				/// reset, so a kept form is not rebuilt on every Show.
				/// </summary>
				public void UpdateContent()
				{
					if (_advancedPopup._userControl == null) return;
					if (ContentPanel.Controls.Count > 0)
					{
						if (ContentPanel.Controls[0] == _advancedPopup._userControl
										&& _advancedPopup._userControl.Size == mControlSize)
						{
							mPlacement = _advancedPopup._placement;
							return;
						}
					}

					mControlSize = Size = _advancedPopup._userControl.Size;

					_advancedPopup._userControl.Dock = DockStyle.Fill;
					ContentPanel.Controls.Clear();
					ContentPanel.Controls.Add(_advancedPopup._userControl);

					mWindowSize.Width = mControlSize.Width;
					mWindowSize.Height = mControlSize.Height;

					// Making the popup an owned form keeps it above the parent's form; the parent
					// must not be null here.
					Form f = _advancedPopup._parent.FindForm();
					if (f != null)
					{
						f.AddOwnedForm(this);
					}

			
					// A resizable popup gets a 12 by 12 grip placed 15 pixels in from the
					// control's right and bottom edges and anchored there, so it follows the
					// corner while dragging resizes the form.
					if (_advancedPopup._resizable)
					{
						mResizingPanel = new Panel();
						//имя ресурса в Controls из Designer

                        if (mBackgroundImage == null)
                        {
                            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AdvancedPopup));
                            // Loaded once into a static field shared by all popup forms.
                            mBackgroundImage = ((Image)(resources.GetObject("CornerPicture.Image")));
                        }
						mResizingPanel.BackgroundImage = mBackgroundImage;
						

						mResizingPanel.Width = 12;
						mResizingPanel.Height = 12;
						mResizingPanel.BackColor = Color.Red;

						mResizingPanel.Left = _advancedPopup._userControl.Width - 15;
						mResizingPanel.Top = _advancedPopup._userControl.Height - 15;

						mResizingPanel.Cursor = Cursors.SizeNWSE;
						mResizingPanel.MouseDown += mResizingPanel_MouseDown;
						mResizingPanel.MouseMove += mResizingPanel_MouseMove;
						mResizingPanel.MouseUp += mResizingPanel_MouseUp;

						mResizingPanel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
						mResizingPanel.Parent = this;
						mResizingPanel.BringToFront();
					}
					mPlacement = _advancedPopup._placement;
				}

				/// <summary>
				/// Used when HorizontalPlacement changes on an open form; reruns positioning and
				/// the animation.
				/// </summary>
				public void SetPlacement(EPlacement placement)
				{
					mPlacement = placement;
					CheckLocation();
				}

				/// <summary>
				/// ReLocate computes the spot, a side is swapped for its opposite if the popup
				/// would leave the screen's working area, the spot is recomputed, and the corner is
				/// clamped inside. For a parent at screen Y 700, 20 high, a 200-high BottomLeft
				/// popup and a working area ending at 800, Y 720 overflows, so the placement
				/// becomes TopLeft and Y becomes 500.
				/// </summary>
				public void CheckLocation()
				{
					ReLocate();

					Rectangle workingArea = Screen.FromControl(_advancedPopup._parent).WorkingArea;

					if (mNormalPos.X + Width > workingArea.Right)
					{
						if ((mPlacement & EPlacement.Right) != 0)
						{
							// XOR clears the Right bit, known to be set, and OR sets Left, so
							// TopRight becomes TopLeft and any extra flags are kept.
							mPlacement =
									(mPlacement ^ EPlacement.Right) | EPlacement.Left;
						}
					}
					else if (mNormalPos.X < workingArea.Left)
					{
						if ((mPlacement & EPlacement.Left) != 0)
						{
							mPlacement =
									(mPlacement ^ EPlacement.Left) | EPlacement.Right;
						}
					}

					if (mNormalPos.Y + Height > workingArea.Bottom)
					{
						if ((mPlacement & EPlacement.Bottom) != 0)
						{
							mPlacement =
									(mPlacement ^ EPlacement.Bottom) | EPlacement.Top;
						}
					}
					else if (mNormalPos.Y < workingArea.Top)
					{
						if ((mPlacement & EPlacement.Top) != 0)
						{
							mPlacement =
									(mPlacement ^ EPlacement.Top) | EPlacement.Bottom;
						}
					}

					if (mPlacement != _advancedPopup._placement)
					{
						ReLocate();
					}

					// Clamping runs after any flip; the right and bottom checks win, so a popup
					// larger than the working area aligns to its right or bottom edge.
					if (mNormalPos.X + mWindowSize.Width > workingArea.Right)
					{
						mNormalPos.X = workingArea.Right - mWindowSize.Width;
					}
					else if (mNormalPos.X < workingArea.Left)
					{
						mNormalPos.X = workingArea.Left;
					}

					if (mNormalPos.Y + mWindowSize.Height > workingArea.Bottom)
					{
						mNormalPos.Y = workingArea.Bottom - mWindowSize.Height;
					}
					else if (mNormalPos.Y < workingArea.Top)
					{
						mNormalPos.Y = workingArea.Top;
					}

					// With a positive speed a new 100 ms timer drives Showing, which is also
					// called at once so the first frame does not wait for a tick.
					mProgress = 0;
					
					if(_advancedPopup._animationSpeed > 0)
					{
						mTimer = new Timer();
						mTimer.Interval = 100;
						mTimerStarted = DateTime.Now;
						mTimer.Tick += new EventHandler(Showing);
						mTimer.Start();
						Showing(null, null);
					}
					else
					{
						SetFinalLocation();
					}
				}

			

			
				public void Display()
				{
					base.Show();
					_advancedPopup.OnDropDown(_advancedPopup._parent, new EventArgs());
				}

				#region DropShadowSupported


				/// <summary>
				/// True only on the NT platform family at version 5.1 or later; elsewhere no shadow
				/// style is added.
				/// </summary>
				public static bool DropShadowSupported()
				{
					OperatingSystem OSInfo = Environment.OSVersion;
					if (OSInfo.Platform != PlatformID.Win32NT)
						return false;

					Version XpOrLater = new Version(5, 1, 0, 0);
					if (OSInfo.Version.CompareTo(XpOrLater) < 0)
						return false;

					return true;
				}
				#endregion

				#region OnPaint
				protected override CreateParams CreateParams
				{
					get
					{
						CreateParams param = base.CreateParams;
						// CS_DROPSHADOW is a window class style, so it takes effect when the
						// handle is created, not on an existing window.
						if (mShowShadow && DropShadowSupported())
						{
							param.ClassStyle = param.ClassStyle | CS_DROPSHADOW;
						}
						return param;
					}

				}

				#endregion

				#region Dispose

				protected override void Dispose(bool disposing)
				{
					if (disposing && mTimer != null)
					{
						mTimer.Dispose();
					}

					//releases memory taken by animations
					base.Dispose(disposing);
				}
				#endregion

				/// <summary>
				/// Starts from the parent's screen origin; the first switch sets Y and the second
				/// X. For a parent at (100, 200) sized 80 by 20 and a 120 by 150 BottomLeft popup,
				/// Y is 200 + 20 = 220 and X is 100 + 80 - 120 = 60, so the popup hangs below with
				/// right edges aligned.
				/// </summary>
				private void ReLocate()
				{
					int width = mWindowSize.Width;
					int height = mWindowSize.Height;

					mNormalPos = _advancedPopup._parent.PointToScreen(new Point());

					EPlacement placement = mPlacement;
					// Leaves only the side bits; a placement made only of stripped flags matches
					// no case and stays at the parent's corner.
					placement &= ~(EPlacement.HorizontalOffset | EPlacement.VerticalOffset | EPlacement.Custom |
								   EPlacement.PlaceVerticallyInBound | EPlacement.PlaceInBounds | EPlacement.PlaceHorizontallyInBound);

					switch (placement)
					{
						case EPlacement.Top:
						case EPlacement.TopLeft:
						case EPlacement.TopRight:
							mNormalPos.Y -= height;
							break;
						case EPlacement.Bottom:
						case EPlacement.BottomLeft:
						case EPlacement.BottomRight:
							mNormalPos.Y += _advancedPopup._parent.Height;
							break;
						case EPlacement.Left:
						case EPlacement.Right:
							mNormalPos.Y += (_advancedPopup._parent.Height - height) / 2;
							break;
					}

					// TopRight and BottomRight match no case, so the popup's left edge stays on
					// the parent's left edge.
					switch (placement)
					{
						case EPlacement.Left:
							mNormalPos.X -= width;
							break;
						case EPlacement.Right:
							mNormalPos.X += _advancedPopup._parent.Width;
							break;
						case EPlacement.TopLeft:
						case EPlacement.BottomLeft:
							mNormalPos.X += _advancedPopup._parent.Width - width;
							break;
						case EPlacement.Top:
						case EPlacement.Bottom:
							mNormalPos.X += (_advancedPopup._parent.Width - width) / 2;
							break;
					}

					// Exact comparisons: these center the popup in BoundedRectangle only when
					// mPlacement equals the bound flag alone.
					if (mPlacement == EPlacement.PlaceHorizontallyInBound || mPlacement == EPlacement.PlaceInBounds)
					{
						mNormalPos.X = _advancedPopup.BoundedRectangle.Left + (_advancedPopup.BoundedRectangle.Width - width) / 2;
					}
					if (mPlacement == EPlacement.PlaceVerticallyInBound || mPlacement == EPlacement.PlaceInBounds)
					{
						mNormalPos.Y = _advancedPopup.BoundedRectangle.Top + (_advancedPopup.BoundedRectangle.Height - height) / 2;
					}

					mNormalPos.X += _advancedPopup.HorizontalOffset;
					mNormalPos.Y += _advancedPopup.VerticalOffset;
				}

				/// <summary>
				/// Progress is elapsed milliseconds over AnimationSpeed, so with 150 a tick at 75
				/// ms gives 0.5; at 1 or more the timer is stopped, unhooked and the final frame
				/// drawn.
				/// </summary>
				private void Showing(object sender, EventArgs e)
				{
					mProgress = DateTime.Now.Subtract(mTimerStarted).TotalMilliseconds / _advancedPopup._animationSpeed;
					if (mProgress >= 1)
					{
						mTimer.Stop();
						mTimer.Tick -= Showing;
						AnimateForm(1);
					}
					else
					{
						AnimateForm(mProgress);
					}
				}
				#endregion

				#region Overridden EventHandlers
				/// <summary>
				/// A control implementing IAdvancedPopupUserControl can refuse:
				/// InteractWhenDeactivates false ignores the deactivation and AcceptPopupClosing
				/// false keeps the popup open; any other control closes it. A kept form is hidden,
				/// any other goes through DoClose.
				/// </summary>
				protected override void OnDeactivate(EventArgs e)
				{
					base.OnDeactivate(e);
					if ((!(_advancedPopup._userControl is IAdvancedPopupUserControl) || ((IAdvancedPopupUserControl)_advancedPopup._userControl).InteractWhenDeactivates()) && !mClosing)
					{
						if (_advancedPopup._userControl is IAdvancedPopupUserControl)
						{
							mClosing = ((IAdvancedPopupUserControl)_advancedPopup._userControl).AcceptPopupClosing();
						}
						else
						{
							mClosing = true;
						}

						if (mClosing)
						{
							if (_advancedPopup.KeepForm)
							{
								Hide();
							}
							else
						{
						DoClose();
					}
						}
					}
				}
				/// <summary>
				/// DropDownClosed is raised only while the owner still holds a form; the finally
				/// block resets the owner and closes the window even if a handler throws.
				/// </summary>
				internal void DoClose()
				{
					try
					{
						if (_advancedPopup._form != null)
						{
							_advancedPopup.OnDropDownClosed(_advancedPopup._parent, new EventArgs());
						}
					}
					finally
					{
						// Detaching keeps the control out of the closed form's disposal so a later
						// form can host it, and its pre-Dock.Fill size is restored.
						_advancedPopup._userControl.Parent = null;
						_advancedPopup._userControl.Size = mControlSize;
						// Cleared before base.Close, so OnVisibleChanged sees no form as the
						// window hides and does not raise DropDownClosed again.
						_advancedPopup._form = null;
						Form f = _advancedPopup._parent.FindForm();
						if (f != null)
						{
							f.RemoveOwnedForm(this);
							f.Focus();
						}

						base.Close();
					}
				}
				/// <summary>
				/// Draws only a one-pixel border and skips the background fill; Width - 1 and
				/// Height - 1 keep the right and bottom lines inside.
				/// </summary>
				protected override void OnPaintBackground(PaintEventArgs e)
				{
					e.Graphics.DrawRectangle(new Pen(_advancedPopup._borderColor), 0, 0,
						Width - 1, Height - 1);
				}

				protected override void OnVisibleChanged(EventArgs e)
				{
					base.OnVisibleChanged(e);
					if (Visible)
						mClosing = false;
					else
					{
						try
						{
							if (_advancedPopup._form != null)
							{
								_advancedPopup.OnDropDownClosed(_advancedPopup._parent, new EventArgs());
							}
						}
						finally
						{
							Form f = _advancedPopup._parent.FindForm();
							if (f != null)
							{
								f.Focus();
							}
						}
					}
				}
				#endregion

				private void SetFinalLocation()
				{
					mProgress = 1;
					AnimateForm(1);
					Invalidate();
				}
				/// <summary>
				/// kx and ky shift the corner by a fraction of the control size, ksx and ksy scale
				/// it, so the popup grows out of the edge touching the parent. For TopLeft at 0.5
				/// with a 120 by 150 control, X shifts 60, Y 75 and the size is 60 by 75, keeping
				/// the bottom-right corner fixed.
				/// </summary>
				private void AnimateForm(double Progress)
				{
					double kx = 0; //Translation
					double ky = 0;
					double ksx = 1; //Scaling 
					double ksy = 1;

					// The first frame already has a tenth of the size, never zero.
					if (Progress <= 0.1)
					{
						Progress = 0.1;
					}

					EPlacement placement = mPlacement;
					// Bound flags are kept here so their cases grow from the center; a combination
					// matching no case keeps the defaults and shows full size.
					placement &= ~(EPlacement.HorizontalOffset | EPlacement.VerticalOffset | EPlacement.Custom);

					switch (placement)
					{
						case EPlacement.BottomLeft:
						case EPlacement.BottomRight:
						case EPlacement.Bottom:
							ky = 0;
							ksy = Progress;
							break;
						case EPlacement.TopLeft:
						case EPlacement.TopRight:
						case EPlacement.Top:
							ky = 1 - Progress;
							ksy = Progress;
							break;
						case EPlacement.Left:
						case EPlacement.Right:
							ky = 0;
							ksy = 1;
							break;
						case EPlacement.PlaceInBounds:
						case EPlacement.PlaceVerticallyInBound:
							ky = 0.5 - (Progress / 2);
							ksy = Progress;
							break;
						case EPlacement.PlaceHorizontallyInBound:
							ky = 0;
							ksy = 1;
							break;
					}

					switch (placement)
					{
						case EPlacement.Right:
						case EPlacement.TopRight:
						case EPlacement.BottomRight:
							kx = 0;
							ksx = Progress;
							break;
						case EPlacement.Left:
						case EPlacement.TopLeft:
						case EPlacement.BottomLeft:
							kx = 1 - Progress;
							ksx = Progress;
							break;
						case EPlacement.Top:
						case EPlacement.Bottom:
							kx = 0;
							ksx = 1;
							break;
						case EPlacement.PlaceInBounds:
						case EPlacement.PlaceVerticallyInBound:
							kx = 0.5 - (Progress / 2);
							ksx = Progress;
							break;
						case EPlacement.PlaceHorizontallyInBound:
							kx = 0;
							ksx = 1;
							break;
					}


					// mNormalPos already holds the offsets, added in ReLocate.
					mCurrentBounds.X = mNormalPos.X
										 + (int)(kx * mControlSize.Width);
					mCurrentBounds.Y = mNormalPos.Y
				   						+ (int)(ky * mControlSize.Height);
					mCurrentBounds.Width = (int)(ksx * mControlSize.Width);
					mCurrentBounds.Height = (int)(ksy * mControlSize.Height);
					Bounds = mCurrentBounds;
				}
				#region Resizing time
		
				private void mResizingPanel_MouseUp(object sender, MouseEventArgs e)
				{
					mResizing = false;
					Invalidate();
				}

				/// <summary>
				/// The grip moves with the resized corner, so the pointer returns near the stored
				/// point and each event adds only the new movement.
				/// </summary>
				private void mResizingPanel_MouseMove(object sender, MouseEventArgs e)
				{
					if (mResizing)
					{
						Size size = Size;
						size.Width += e.X - mx;
						size.Height += e.Y - my;
						Size = size;
					}
				}
				private int mx;
				private int my;
				private bool mResizing;

				internal Panel mResizingPanel;
                private static Image mBackgroundImage;

				/// <summary>
				/// Only a left-button press starts resizing; the press point is stored in grip
				/// coordinates.
				/// </summary>
				private void mResizingPanel_MouseDown(object sender, MouseEventArgs e)
				{
					if ((e.Button & MouseButtons.Left) != 0)
					{
						mResizing = true;
						mx = e.X;
						my = e.Y;
					}
				}
		
				#endregion

				/// <summary>
				/// CheckLocation sets Bounds before Display shows the form, so they are applied
				/// again once it loads.
				/// </summary>
				protected override void OnLoad(EventArgs e)
				{
					base.OnLoad(e);
					Bounds = mCurrentBounds;
				}

				
			}
		
		#endregion

		#region Enums
		/// <summary>
		/// Side bits combine into corners; the higher bits are extra flags that ReLocate strips
		/// before matching, and the pixel offsets always come from the HorizontalOffset and
		/// VerticalOffset properties.
		/// </summary>
		[Flags]
		[Serializable]
		public enum EPlacement
		{
			Left =  0x1,
			Right =  0x2,
			Top =  0x4,
			Bottom =  0x8,
			HorizontalOffset =  0x10,
			VerticalOffset =  0x20,
			Custom =  0x40,
			PlaceInBounds =  0x80,
			PlaceHorizontallyInBound =  0x100,
			PlaceVerticallyInBound =  0x200,
			TopLeft =  Top | Left,
			TopRight =  Top | Right,
			BottomLeft =  Bottom | Left,
			BottomRight =  Bottom | Right
		} 
		#endregion

			#region Properties
			[DefaultValue(false)]
			public bool Resizable
			{
				get { return _resizable; }
				set { _resizable = value; }
			}
			[Browsable(false)]
			public Control UserControl
			{
				get { return _userControl; }
				set
				{
					// With KeepForm a new control is loaded into the kept form at once, creating
					// that form if needed.
					if (_userControl != value)
					{
						_userControl = value;
						if (KeepForm)
						{
							((AdvancedPopupForm)Form).UpdateContent();
						}
					}
				}
			}

			[Browsable(false)]
			public Control Parent
			{
				get { return _parent; }
				set { _parent = value; }
			}

			private readonly object _lockObj = new object();

			/// <summary>
			/// Changing placement while a form exists repositions it at once through SetPlacement.
			/// </summary>
			[DefaultValue(typeof(EPlacement), "BottomLeft")]
			public EPlacement HorizontalPlacement
			{
				get { return _placement; }
				set
				{
					_placement = value;
					if (_form != null)
					{
						_form.SetPlacement(_placement);
					}
				}
			}

			public Rectangle BoundedRectangle
			{
				get { return _boundedRectangle; }
				set { _boundedRectangle = value; }
			}

			public int HorizontalOffset
			{
				get { return _horizontalOffset; }
				set { _horizontalOffset = value; }
			}

			public int VerticalOffset
			{
				get { return _verticalOffset; }
				set { _verticalOffset = value; }
			}


			[DefaultValue(typeof(Color), "DarkGray")]
			public Color BorderColor
			{
				get { return _borderColor; }
				set { _borderColor = value; }
			}
			
			[DefaultValue(true)]
			public bool ShowShadow
			{
				get { return _showShadow; }
				set { _showShadow = value; }
			}

			[DefaultValue("FormPopup")]
			public string CustomSkinControlType
			{
				get { return _customSkinControlType; }
				set { _customSkinControlType = value; }
			}

			[DefaultValue(true)]
			public bool IsSkinAllowed
			{
				get { return _isSkinAllowed; }
				set { _isSkinAllowed = value; }
			}

			/// <summary>
			/// Creates the form lazily only when KeepForm is set; otherwise null until Show builds
			/// one and again after DoClose.
			/// </summary>
			public System.Windows.Forms.Form Form
			{
				get
				{
					if (_form == null && KeepForm)
					{
						_form = new AdvancedPopupForm(this);
						_form.CustomSkinControlType = CustomSkinControlType;
						_form.IsSkinAllowed = IsSkinAllowed;
						_form.advancedSkinManager.ForceApplySkin();
					}
					return _form;
				}
			}
			
			[DefaultValue(150)]
			public int AnimationSpeed
			{
				get { return _animationSpeed; }
				set { _animationSpeed = value; }
			}

			public bool KeepForm
			{
				get { return _keepForm; }
			}
			#endregion
			#endregion

			#region Interface IAdvancedPopupUserControl

			/// <summary>
			/// That interface allows to specify some control inside AdvancedPopup to manage closing.
			/// For example, to activate interaction on inner control child elements (for example DateTimePicker child TextBoxes)
			/// Implementing this interface in each UserControl on the AdvancedControl controls set as UserControl prevent closing
			/// of the AdvancedPopup while interacting with that child control
			/// </summary>
			public interface IAdvancedPopupUserControl
			{
				/// <summary>
				/// Returning false keeps the popup open after a deactivation that would close it.
				/// </summary>
				bool AcceptPopupClosing();
				/// <summary>
				/// Returning false makes the popup ignore deactivation, so AcceptPopupClosing is
				/// not asked.
				/// </summary>
				bool InteractWhenDeactivates();
			}
			#endregion
		}
	}
