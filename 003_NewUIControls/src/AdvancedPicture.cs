/*
 * A PictureBox that a skin manager can style. ApplySkin copies the image and size mode from an
 * AdvancedSkinPicture, and the Skin Properties say whether the control is skinned and under which
 * type. When ConstraintZoomTo100Percents is on, CheckConstraints reruns on resize, visibility and
 * size-mode changes and when that property is set. It switches between Zoom and CenterImage so the
 * image is never enlarged. Mouse presses raise the internal BeforeMouseDown event before the
 * normal MouseDown processing.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using NewUIControls.SkinComponents;
using System.ComponentModel;

namespace NewUIControls
{
    [ToolboxBitmap(typeof(PictureBox))]
    public class AdvancedPicture : PictureBox, IAdvancedControl
    {
        private ESkinControlType _skinControlType = ESkinControlType.Picture;

        public AdvancedPicture()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);

            SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
        }

        [DefaultValue(false)]
        [Category("Skin Properties")]
        [Browsable(true)]
        public bool ConstraintZoomTo100Percents
        {
            get { return _constraintZoomTo100Percents; }
            set
            {
                _constraintZoomTo100Percents = value;
                CheckConstraints();
                Invalidate();
            }
        }

        [DefaultValue(ESkinControlType.Picture)]
        [Category("Skin Properties")]
        [Browsable(true)]
        public ESkinControlType SkinControlType
        {
            get { return _skinControlType; }
            set { _skinControlType = value; }
        }
        [Category("Skin Properties")]
        [Browsable(true)]
        [DefaultValue("")]
        public string CustomSkinControlType
        {
            get { return _customSkinControlType; }
            set { _customSkinControlType = value; }
        }
        [Browsable(true)]
        [Category("Skin Properties")]
        [DefaultValue(false)]
        public bool IsSkinAllowed
        {
            get { return _isSkinAllowed; }
            set { _isSkinAllowed = value; }
        }

        string _customSkinControlType;
        bool _isSkinAllowed;
        bool _constraintZoomTo100Percents;

        internal event EventHandler BeforeMouseDown;

        private void OnBeforeMouseDown(EventArgs e)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot leave a null to invoke.
            EventHandler handler = BeforeMouseDown;

            if (handler != null) handler(this, e);
        }

        #region IAdvancedControl Members
        public void ApplySkin(AdvancedSkinControl skinControl)
        {
            AdvancedSkinPicture skinPicture = skinControl as AdvancedSkinPicture;
            // Skin elements of any other type are ignored, and the picture keeps its current image
            // and mode.
            if (skinPicture == null) return;
            Image = skinPicture.Image;
            SizeMode = skinPicture.SizeMode;
        }
        #endregion

        protected override void OnSizeModeChanged(EventArgs e)
        {
            base.OnSizeModeChanged(e);
            CheckConstraints();
        }

        public void CheckConstraints()
        {
            if (ConstraintZoomTo100Percents && Image != null)
            {
                PictureBoxSizeMode curSizeMode;

                // Zoom is chosen when the image reaches the control's size in either direction. A
                // 200×100 image in a 150×150 box gives Zoom; a 50×50 image gives CenterImage at
                // its natural size.
                if (Image.Width >= Width || Image.Height >= Height)
                {
                    curSizeMode = PictureBoxSizeMode.Zoom;
                }
                else
                {
                    curSizeMode = PictureBoxSizeMode.CenterImage;
                }

                // Setting SizeMode calls OnSizeModeChanged, which calls this method again, and
                // this comparison makes that second call do nothing. It also means that a SizeMode
                // set by hand is replaced while the constraint is on.
                if (curSizeMode != SizeMode)
                {
                    SizeMode = curSizeMode;
                }
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            CheckConstraints();
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            CheckConstraints();

            base.OnVisibleChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Raised first, so internal subscribers see the press before MouseDown handlers do.
            OnBeforeMouseDown(e);
            base.OnMouseDown(e);
        }
    }
}
