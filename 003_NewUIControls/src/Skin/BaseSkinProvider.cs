/*
 * Supplies skin definitions for the custom controls. It is a component that lazily builds one
 * AdvancedSkinCollection, registers a creation method for each ESkinControlType, and hands out
 * elements from it by name. The first read of SkinCollection, whether direct or through
 * HasPostponedItems, LoadPostponedItems or GetSkinElement, builds the collection under a lock and
 * then calls OnInitializeCollection so subclasses can add or replace entries. Each protected
 * virtual OnGet method builds one element from BaseSkinResources images, colors, fonts and
 * not-resized edge strips, so a derived theme can override single elements. GetSkinElement can
 * pass the requested name through SkinNameDiscovered and the found element through SkinDiscovered,
 * each only when its flag is set and a handler is attached.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using NewUIControls.Args;
using NewUIControls.SkinComponents;
using NewUIControls.AdvancedMenuStrip;
using NewUIControls.AdvancedToolStrip;
using NewUIControls.Properties;

namespace NewUIControls.Skin
{
    public class BaseSkinProvider : Component, IAdvancedSkinCollectionProvider
    {
        /// <summary>
        /// Length of the strip marked not resized at the ends of the header, status bar, menu strip
        /// and tool strip images. It is protected static so subclasses can build matching strips
        /// with the same length.
        /// </summary>
        protected static readonly int ImageNotResizedInterval = 10;
        /// <summary>
        /// Constant backing IsReady, so every instance reports ready as soon as it is constructed.
        /// </summary>
        private const bool _isReady = true;
        /// <summary>
        /// Guards the lazy creation in the SkinCollection getter so that concurrent first reads
        /// build the collection once.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Stays null until the first SkinCollection read. It is set at the start of
        /// InitializeSkinCollection, before any entries are added.
        /// </summary>
        private AdvancedSkinCollection _skinCollection;
        /// <summary>
        /// Both flags default to false, so neither discovery event is raised until a caller turns
        /// it on, even when handlers are attached.
        /// </summary>
        private bool _isRaiseSkinDiscovered;
        private bool _isRaiseSkinNameDiscovered;

        /// <summary>
        /// Designer container created by InitializeComponent and disposed in Dispose.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Used when the component is created in code. The skin collection is not built here but on
        /// first use.
        /// </summary>
        public BaseSkinProvider()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Designer constructor. It registers with the container first, so disposing the container
        /// also disposes this component. A null container throws at Add before InitializeComponent
        /// runs.
        /// </summary>
        public BaseSkinProvider(IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }

        /// <summary>
        /// Disposes the designer container only when called with disposing true, then lets
        /// Component finish its own cleanup. The skin collection itself is not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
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
            components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// Reading this property builds the skin collection if it does not exist yet, because it
        /// goes through SkinCollection.
        /// </summary>
        public bool HasPostponedItems
        {
            get { return SkinCollection.HasPostponedItems; }
        }

        /// <summary>
        /// Forwards count unchanged, so its range and meaning are decided by
        /// AdvancedSkinCollection. This call also triggers lazy creation of the collection.
        /// </summary>
        public void LoadPostponedItems(int count)
        {
            SkinCollection.LoadPostponedItems(count);
        }

        #region Skin collection creation

        /// <summary>
        /// Runs only from the SkinCollection getter while _lock is held. Each AddSkinElement call
        /// pairs a control type with a factory method passed as a delegate. Because the factories
        /// are virtual, each delegate dispatches to a subclass override when one exists. The hook
        /// runs last, so a subclass sees every base entry.
        /// </summary>
        private void InitializeSkinCollection()
        {
            // Assigned before the entries are added. Because C# locks are reentrant, a
            // SkinCollection read on the same thread during this build, for example from
            // OnInitializeCollection, gets this partly filled collection instead of starting a
            // second build.
            _skinCollection = new AdvancedSkinCollection();
            //form
            _skinCollection.AddSkinElement(ESkinControlType.Form, OnGetFormSkin);
            //button
            _skinCollection.AddSkinElement(ESkinControlType.Button, OnGetButton);
            // The three close variants register separate factories with the same image and padding
            // but different ControlName values, so each can be overridden on its own.
            _skinCollection.AddSkinElement(ESkinControlType.FormClose, OnGetButtonClose);
            _skinCollection.AddSkinElement(ESkinControlType.FormCloseOnlyOne, OnGetButtonCloseOnlyOne);
            _skinCollection.AddSkinElement(ESkinControlType.FormCloseTool, OnGetButtonCloseTool);
            _skinCollection.AddSkinElement(ESkinControlType.FormMaximize, OnGetButtonMaximize);
            _skinCollection.AddSkinElement(ESkinControlType.FormMinimize, OnGetButtonMinimize);
            _skinCollection.AddSkinElement(ESkinControlType.FormRestore, OnGetButtonRestore);
            _skinCollection.AddSkinElement(ESkinControlType.FormHeader, OnGetFormHeader);
            _skinCollection.AddSkinElement(ESkinControlType.FormBackground, OnGetFormBackground);
            _skinCollection.AddSkinElement(ESkinControlType.FormDim, OnGetFormDim);
            _skinCollection.AddSkinElement(ESkinControlType.FormBoxBackground, OnGetFormBoxBackground);
            _skinCollection.AddSkinElement(ESkinControlType.FormBorderLeft, OnGetFormBorderLeft);
            _skinCollection.AddSkinElement(ESkinControlType.FormBorderRight, OnGetFormBorderRight);
            _skinCollection.AddSkinElement(ESkinControlType.FormBorderLeftThin, OnGetFormBorderLeftThin);
            _skinCollection.AddSkinElement(ESkinControlType.FormBorderRightThin, OnGetFormBorderRightThin);
            _skinCollection.AddSkinElement(ESkinControlType.FormStatusBar, OnGetFormStatusBar);
            _skinCollection.AddSkinElement(ESkinControlType.FormStatusBarInactive, OnGetFormStatusBarInactive);
            _skinCollection.AddSkinElement(ESkinControlType.FormStatusBarMin, OnGetFormStatusBarMin);
            _skinCollection.AddSkinElement(ESkinControlType.FormResizeGrip, OnGetFormResizeGrip);

            // FormHeaderBackground is not registered on its own. Its element is built inside
            // OnGetFormHeader and stored on the header skin.
            _skinCollection.AddSkinElement(ESkinControlType.ScrollVertical, OnGetScrollBarVert);
            _skinCollection.AddSkinElement(ESkinControlType.ScrollHorizontal, OnGetScrollBarHor);
            _skinCollection.AddSkinElement(ESkinControlType.Label, OnGetLabel);
            _skinCollection.AddSkinElement(ESkinControlType.NumericUpDown, OnGetNumericUpDown);
            _skinCollection.AddSkinElement(ESkinControlType.TrackBar, OnGetTrackBar);
            _skinCollection.AddSkinElement(ESkinControlType.TrackBarVert, OnGetTrackBarVert);
            _skinCollection.AddSkinElement(ESkinControlType.CheckBox, OnGetCheckBox);
            _skinCollection.AddSkinElement(ESkinControlType.ComboBox, OnGetComboBox);
            _skinCollection.AddSkinElement(ESkinControlType.ComboBox2, OnGetComboBox2);
            _skinCollection.AddSkinElement(ESkinControlType.MenuStrip, OnGetMenuStrip);
            _skinCollection.AddSkinElement(ESkinControlType.MenuContextStrip, OnGetMenuContextStrip);
            _skinCollection.AddSkinElement(ESkinControlType.MenuItem, OnGetMenuItem);
            _skinCollection.AddSkinElement(ESkinControlType.ToolItem, OnGetToolItem);
            _skinCollection.AddSkinElement(ESkinControlType.ToolStrip, OnGetToolStrip);
            _skinCollection.AddSkinElement(ESkinControlType.RadioButton, OnGetRadioButton);
            _skinCollection.AddSkinElement(ESkinControlType.TextBox, OnGetTextBox);
            _skinCollection.AddSkinElement(ESkinControlType.TextSlider, OnGetTextSlider);

            // Called last and still under the lock. Whether re-registering a type that is already
            // added replaces the base entry depends on how AddSkinElement handles a repeated type.
            OnInitializeCollection(_skinCollection);
        }

        /// <summary>
        /// Empty extension point. A derived provider overrides it to adjust the finished base
        /// collection.
        /// </summary>
        protected virtual void OnInitializeCollection(AdvancedSkinCollection collection)
        {
        }

        #endregion

        #region Skin element creation functions

        /// <summary>
        /// StateImage is the whole close image, and OnGetFormHeader uses one fifth of its width as
        /// the button size. IsOptimizeSizeToSkin is set on all six caption button factories.
        /// </summary>
        protected virtual AdvancedSkinButton OnGetButtonClose()
        {
            return new AdvancedSkinButton
            {
                ControlName = ESkinControlType.FormClose.ToString(),
                ScalePadding = new Padding(2, 2, 2, 2),
                StateImage = BaseSkinResources.formClose,
                IsOptimizeSizeToSkin = true
            };
        }

        /// <summary>
        /// Same content as OnGetButtonClose apart from ControlName, so the two render alike until
        /// one is overridden.
        /// </summary>
        protected virtual AdvancedSkinButton OnGetButtonCloseOnlyOne()
        {
            return new AdvancedSkinButton
            {
                ControlName = ESkinControlType.FormCloseOnlyOne.ToString(),
                ScalePadding = new Padding(2, 2, 2, 2),
                StateImage = BaseSkinResources.formClose,
                IsOptimizeSizeToSkin = true
            };
        }

        protected virtual AdvancedSkinButton OnGetButtonCloseTool()
        {
            return new AdvancedSkinButton
            {
                ControlName = ESkinControlType.FormCloseTool.ToString(),
                ScalePadding = new Padding(2, 2, 2, 2),
                StateImage = BaseSkinResources.formClose,
                IsOptimizeSizeToSkin = true
            };
        }

        protected virtual AdvancedSkinButton OnGetButtonMaximize()
        {
            return new AdvancedSkinButton
            {
                ControlName = ESkinControlType.FormMaximize.ToString(),
                ScalePadding = new Padding(2, 2, 2, 2),
                StateImage = BaseSkinResources.formMaximize,
                IsOptimizeSizeToSkin = true
            };
        }

        protected virtual AdvancedSkinButton OnGetButtonMinimize()
        {
            return new AdvancedSkinButton
            {
                ControlName = ESkinControlType.FormMinimize.ToString(),
                ScalePadding = new Padding(2, 2, 2, 2),
                StateImage = BaseSkinResources.formMinimize,
                IsOptimizeSizeToSkin = true
            };
        }

        /// <summary>
        /// Uses the formRestoreDown image, with the same padding of 2 on every side as the other
        /// caption buttons.
        /// </summary>
        protected virtual AdvancedSkinButton OnGetButtonRestore()
        {
            return new AdvancedSkinButton
            {
                ControlName = ESkinControlType.FormRestore.ToString(),
                ScalePadding = new Padding(2, 2, 2, 2),
                StateImage = BaseSkinResources.formRestoreDown,
                IsOptimizeSizeToSkin = true
            };
        }

        /// <summary>
        /// General button skin with no ControlName set, unlike the caption buttons.
        /// TextShadowProvider = { UseShadow = true } is a nested initializer, so it changes the
        /// provider the button already holds instead of creating a new one. That provider must be
        /// non-null after construction, or this line throws NullReferenceException. A new Arial 8
        /// bold Font is created on every call.
        /// </summary>
        protected virtual AdvancedSkinButton OnGetButton()
        {
            return new AdvancedSkinButton
            {
                ScalePadding = new Padding(10, 5, 10, 5),
                StateImage = BaseSkinResources.buttonStates,
                TextShadowProvider = { UseShadow = true },
                ForeColor = Color.White,
                HighlightedColor = Color.White,
                PressedColor = Color.White,
                DisabledColor = Color.DimGray,
                SelectedColor = Color.Yellow,
                SelectedFont = null,
                Font = new Font("Arial", 8, FontStyle.Bold)
            };
        }

        /// <summary>
        /// Derives header sizes from the images. With a formHeader 30 pixels tall, PreferredHeight
        /// is 30 and PreferredToolHeight is 28. With a formClose 100 pixels wide,
        /// BtnCloseNormalSize is 20 wide by the image's full height; integer division means 104
        /// also gives 20. Both background panels come from virtual factories, so overriding those
        /// changes the header.
        /// </summary>
        protected virtual AdvancedSkinFormHeader OnGetFormHeader()
        {
            AdvancedSkinFormHeader formHeader = new AdvancedSkinFormHeader();
            formHeader.ControlName = ESkinControlType.FormHeader.ToString();
            formHeader.PreferredHeight = BaseSkinResources.formHeader.Height;
            formHeader.PreferredToolHeight = formHeader.PreferredHeight - 2;
            formHeader.BtnCloseNormalSize = new Size(BaseSkinResources.formClose.Width / 5, BaseSkinResources.formClose.Height);
            formHeader.BackroundSkinPanel = OnGetFormHeaderBackground();
            formHeader.BackroundSkinPanelInactive = OnGetFormHeaderBackgroundInactive();
            return formHeader;
        }

        /// <summary>
        /// Adds two ImageNotResizedInterval strips on the horizontal axis, one with Part Start and
        /// one with Part End, so the left and right ends of the header image are marked not
        /// resized. No vertical items are added.
        /// </summary>
        protected virtual AdvancedSkinPictureEx OnGetFormHeaderBackground()
        {
            AdvancedSkinPictureEx background = new AdvancedSkinPictureEx();
            background.ControlName = ESkinControlType.FormHeaderBackground.ToString();
            background.ImageRenderer.DefaultSkinImage = BaseSkinResources.formHeader;
            // A new NotResizedItem is created for each strip rather than reusing item, so the two
            // list entries are distinct objects.
            var item = new NotResizedItem();
            item.Length = (ImageNotResizedInterval);
            item.Part = ENotResizedPart.Start;
            background.ImageRenderer.NotResizedHorizontalItems.Add(item);
            item = new NotResizedItem();
            item.Length = (ImageNotResizedInterval);
            item.Part = ENotResizedPart.End;
            background.ImageRenderer.NotResizedHorizontalItems.Add(item);
            return background;
        }

        /// <summary>
        /// The base theme has no separate inactive header image and returns null. A subclass
        /// overrides this to give inactive windows a different header background.
        /// </summary>
        protected virtual AdvancedSkinPictureEx OnGetFormHeaderBackgroundInactive()
        {
            return null;
        }

        /// <summary>
        /// ImageRenderer = { ... } sets DefaultSkinImage on the renderer the picture already owns.
        /// Unlike the header, no not-resized strips are added.
        /// </summary>
        protected virtual AdvancedSkinPictureEx OnGetFormBackground()
        {
            return new AdvancedSkinPictureEx()
            {
                ControlName = ESkinControlType.FormBackground.ToString(),
                ImageRenderer = { DefaultSkinImage = BaseSkinResources.formBackground }
            };
        }

        /// <summary>
        /// Same pattern as OnGetFormBackground, using the FormDim image.
        /// </summary>
        protected virtual AdvancedSkinPictureEx OnGetFormDim()
        {
            return new AdvancedSkinPictureEx()
            {
                ControlName = ESkinControlType.FormDim.ToString(),
                ImageRenderer = { DefaultSkinImage = BaseSkinResources.FormDim }
            };
        }

        /// <summary>
        /// Mixes axes: a 2-unit strip at the horizontal start and a 40-unit strip at the vertical
        /// end are marked not resized. Nothing is marked at the horizontal end or the vertical
        /// start.
        /// </summary>
        protected virtual AdvancedSkinPictureEx OnGetFormBoxBackground()
        {
            AdvancedSkinPictureEx pictureEx = new AdvancedSkinPictureEx();
            pictureEx.ControlName = ESkinControlType.FormBoxBackground.ToString();
            pictureEx.ImageRenderer.DefaultSkinImage = BaseSkinResources.formBoxBackground;
            NotResizedItem item = new NotResizedItem(2, ENotResizedPart.Start);
            pictureEx.ImageRenderer.NotResizedHorizontalItems.Add(item);
            item = new NotResizedItem(40, ENotResizedPart.End);
            pictureEx.ImageRenderer.NotResizedVerticalItems.Add(item);
            return pictureEx;
        }

        /// <summary>
        /// Creates one vertical not-resized item of length 1, positioned through Start rather than
        /// Part. Left and right borders use the same formBorder image, so the two sides look alike
        /// unless one is overridden.
        /// </summary>
        protected virtual AdvancedSkinPictureEx OnGetFormBorderLeft()
        {
            var item = new NotResizedItem();
            item.Length = (1);
            item.Start = (1);
            AdvancedSkinPictureEx pictureX = new AdvancedSkinPictureEx();
            pictureX.ControlName = ESkinControlType.FormBorderLeft.ToString();
            pictureX.ImageRenderer.DefaultSkinImage = BaseSkinResources.formBorder;
            pictureX.ImageRenderer.NotResizedVerticalItems.Add(item);
            // Width comes from the image just assigned, so a formBorder 6 pixels wide gives a
            // preferred size of 6 by 0.
            pictureX.PrefferedSize = new Size(pictureX.ImageRenderer.DefaultSkinImage.Width, 0);
            return pictureX;
        }

        protected virtual AdvancedSkinPictureEx OnGetFormBorderRight()
        {
            var item = new NotResizedItem();
            item.Length = (1);
            item.Start = (1);
            AdvancedSkinPictureEx pictureX = new AdvancedSkinPictureEx();
            pictureX.ControlName = ESkinControlType.FormBorderRight.ToString();
            pictureX.ImageRenderer.DefaultSkinImage = BaseSkinResources.formBorder;
            pictureX.ImageRenderer.NotResizedVerticalItems.Add(item);
            pictureX.PrefferedSize = new Size(pictureX.ImageRenderer.DefaultSkinImage.Width, 0);
            return pictureX;
        }

        /// <summary>
        /// The thin variants repeat the wide-border setup but use the formBorderLine image.
        /// </summary>
        protected virtual AdvancedSkinPictureEx OnGetFormBorderLeftThin()
        {
            var item = new NotResizedItem();
            item.Length = (1);
            item.Start = (1);
            AdvancedSkinPictureEx pictureX = new AdvancedSkinPictureEx();
            pictureX.ControlName = ESkinControlType.FormBorderLeftThin.ToString();
            pictureX.ImageRenderer.DefaultSkinImage = BaseSkinResources.formBorderLine;
            pictureX.ImageRenderer.NotResizedVerticalItems.Add(item);
            pictureX.PrefferedSize = new Size(pictureX.ImageRenderer.DefaultSkinImage.Width, 0);
            return pictureX;
        }

        protected virtual AdvancedSkinPictureEx OnGetFormBorderRightThin()
        {
            var item = new NotResizedItem();
            item.Length = (1);
            item.Start = (1);
            AdvancedSkinPictureEx pictureX = new AdvancedSkinPictureEx();
            pictureX.ControlName = ESkinControlType.FormBorderRightThin.ToString();
            pictureX.ImageRenderer.DefaultSkinImage = BaseSkinResources.formBorderLine;
            pictureX.ImageRenderer.NotResizedVerticalItems.Add(item);
            pictureX.PrefferedSize = new Size(pictureX.ImageRenderer.DefaultSkinImage.Width, 0);
            return pictureX;
        }

        /// <summary>
        /// Each horizontal end keeps ImageNotResizedInterval. PrefferedSize takes the image's
        /// height with 0 width, so a formStatusbar 22 pixels tall gives 0 by 22.
        /// </summary>
        protected virtual AdvancedSkinPictureEx OnGetFormStatusBar()
        {
            AdvancedSkinPictureEx statusBar = new AdvancedSkinPictureEx();
            statusBar.ControlName = ESkinControlType.FormStatusBar.ToString();
            statusBar.ImageRenderer.DefaultSkinImage = BaseSkinResources.formStatusbar;
            var item = new NotResizedItem(ImageNotResizedInterval, ENotResizedPart.Start);
            statusBar.ImageRenderer.NotResizedHorizontalItems.Add(item);
            item = new NotResizedItem(ImageNotResizedInterval, ENotResizedPart.End);
            statusBar.ImageRenderer.NotResizedHorizontalItems.Add(item);
            statusBar.PrefferedSize = new Size(0, statusBar.ImageRenderer.DefaultSkinImage.Height);
            return statusBar;
        }

        /// <summary>
        /// Builds through the virtual OnGetFormStatusBar and only renames the result. An override
        /// of OnGetFormStatusBar therefore also changes the inactive bar unless this method is
        /// overridden too. Each call returns a fresh object, so renaming does not touch the
        /// FormStatusBar element.
        /// </summary>
        protected virtual AdvancedSkinPictureEx OnGetFormStatusBarInactive()
        {
            AdvancedSkinPictureEx statusBar = OnGetFormStatusBar();
            statusBar.ControlName = ESkinControlType.FormStatusBarInactive.ToString();
            return statusBar;
        }

        /// <summary>
        /// Like OnGetFormStatusBar, but with the formStatusbarMin image and only a Start strip, so
        /// only the left end is marked not resized.
        /// </summary>
        protected virtual AdvancedSkinPictureEx OnGetFormStatusBarMin()
        {
            AdvancedSkinPictureEx statusBar = new AdvancedSkinPictureEx();
            statusBar.ControlName = ESkinControlType.FormStatusBarMin.ToString();
            statusBar.ImageRenderer.DefaultSkinImage = BaseSkinResources.formStatusbarMin;
            var item = new NotResizedItem(ImageNotResizedInterval, ENotResizedPart.Start);
            statusBar.ImageRenderer.NotResizedHorizontalItems.Add(item);
            statusBar.PrefferedSize = new Size(0, statusBar.ImageRenderer.DefaultSkinImage.Height);
            return statusBar;
        }

        /// <summary>
        /// Plain AdvancedSkinPicture with a fixed Image, and no renderer or not-resized strips.
        /// </summary>
        protected virtual AdvancedSkinPicture OnGetFormResizeGrip()
        {
            return new AdvancedSkinPicture
            {
                ControlName = ESkinControlType.FormResizeGrip.ToString(),
                Image = BaseSkinResources.formResizeGrip
            };
        }

        /// <summary>
        /// The label, check box and radio button skins share SystemFonts.DefaultFont, black text
        /// and a transparent background.
        /// </summary>
        protected virtual AdvancedSkinLabel OnGetLabel()
        {
            return new AdvancedSkinLabel
            {
                Font = SystemFonts.DefaultFont,
                ForeColor = Color.Black,
                BackColor = Color.Transparent
            };
        }

        /// <summary>
        /// Horizontal track bar with 2-unit strips at both horizontal ends of the track background.
        /// The tracker image is set without strips. Unlike OnGetTrackBarVert, no ControlName is
        /// set.
        /// </summary>
        protected virtual AdvancedSkinTrackBar OnGetTrackBar()
        {
            AdvancedSkinTrackBar trackBar = new AdvancedSkinTrackBar();
            trackBar.TrackBackground.DefaultSkinImage = BaseSkinResources.trackBackground;
            var item = new NotResizedItem(2, ENotResizedPart.Start);
            trackBar.TrackBackground.NotResizedHorizontalItems.Add(item);
            item = new NotResizedItem(2, ENotResizedPart.End);
            trackBar.TrackBackground.NotResizedHorizontalItems.Add(item);
            trackBar.TrackerRenderer.DefaultSkinImage = BaseSkinResources.trackerStates;
            return trackBar;
        }

        /// <summary>
        /// Vertical version that puts the same 2-unit strips on the vertical axis and uses the
        /// vertical images.
        /// </summary>
        protected virtual AdvancedSkinTrackBar OnGetTrackBarVert()
        {
            AdvancedSkinTrackBar trackBar = new AdvancedSkinTrackBar();
            trackBar.ControlName = ESkinControlType.TrackBarVert.ToString();
            trackBar.TrackBackground.DefaultSkinImage = BaseSkinResources.trackVertBackground;
            var item = new NotResizedItem(2, ENotResizedPart.Start);
            trackBar.TrackBackground.NotResizedVerticalItems.Add(item);
            item = new NotResizedItem(2, ENotResizedPart.End);
            trackBar.TrackBackground.NotResizedVerticalItems.Add(item);
            trackBar.TrackerRenderer.DefaultSkinImage = BaseSkinResources.trackerVert;
            return trackBar;
        }

        /// <summary>
        /// UpButton and DownButton are nested initializers, so they fill in the button renderers
        /// the skin already holds. Each gets its own image and a padding of 1 on every side.
        /// </summary>
        protected virtual AdvancedSkinNumericUpDown OnGetNumericUpDown()
        {
            return new AdvancedSkinNumericUpDown
            {
                UpButton =
                {
                    DefaultSkinImage = BaseSkinResources.nudUp,
                    DefaultScalePadding = new Padding(1)
                },
                DownButton =
                {
                    DefaultSkinImage = BaseSkinResources.nudDown,
                    DefaultScalePadding = new Padding(1)
                }
            };
        }

        protected virtual AdvancedSkinCheckBox OnGetCheckBox()
        {
            return new AdvancedSkinCheckBox
            {
                Font = SystemFonts.DefaultFont,
                BackColor = Color.Transparent,
                ForeColor = Color.Black
            };
        }

        /// <summary>
        /// ComboBox and ComboBox2 share the comboDropDown image and a padding of 2. The
        /// DropDownButton initializer fills the existing renderer instead of replacing it.
        /// </summary>
        protected virtual AdvancedSkinComboBox OnGetComboBox()
        {
            return new AdvancedSkinComboBox
            {
                ForeColor = Color.Black,
                DropDownButton =
                    {
                        DefaultSkinImage = BaseSkinResources.comboDropDown,
                        DefaultScalePadding = new Padding(2)
                    }
            };
        }

        protected virtual AdvancedSkinComboBox2 OnGetComboBox2()
        {
            return new AdvancedSkinComboBox2()
            {
                ForeColor = Color.Black,
                DropDownButton =
                {
                    DefaultSkinImage = BaseSkinResources.comboDropDown,
                    DefaultScalePadding = new Padding(2)
                }
            };
        }

        protected virtual AdvancedSkinRadioButton OnGetRadioButton()
        {
            return new AdvancedSkinRadioButton
            {
                Font = SystemFonts.DefaultFont,
                BackColor = Color.Transparent,
                ForeColor = Color.Black
            };
        }

        /// <summary>
        /// Creates a new AdvancedMenuRenderer on each call, so every menu strip skin gets its own
        /// renderer. The background keeps ImageNotResizedInterval at both horizontal ends.
        /// </summary>
        protected virtual AdvancedSkinMenuStrip OnGetMenuStrip()
        {
            AdvancedSkinMenuStrip menuStrip = new AdvancedSkinMenuStrip();
            menuStrip.MenuRenderer = new AdvancedMenuRenderer();
            menuStrip.ImageRenderer.DefaultSkinImage = BaseSkinResources.menuBackground;
            var item = new NotResizedItem(ImageNotResizedInterval, ENotResizedPart.Start);
            menuStrip.ImageRenderer.NotResizedHorizontalItems.Add(item);
            item = new NotResizedItem(ImageNotResizedInterval, ENotResizedPart.End);
            menuStrip.ImageRenderer.NotResizedHorizontalItems.Add(item);
            return menuStrip;
        }

        /// <summary>
        /// Menu items use a state image, the same 10, 5, 10, 5 padding as the general button, and
        /// the system menu font.
        /// </summary>
        protected virtual AdvancedSkinMenuItem OnGetMenuItem()
        {
            return new AdvancedSkinMenuItem
            {
                StateImage = BaseSkinResources.menuItemBackground,
                ScalePadding = new Padding(10, 5, 10, 5),
                ForeColor = Color.Black,
                Font = SystemFonts.MenuFont
            };
        }

        /// <summary>
        /// Reuses the result of the virtual OnGetMenuStrip, whose type is assignable to
        /// AdvancedSkinContextMenuStrip, and only renames it. The context menu therefore gets the
        /// menu strip's renderer and background, and an override of OnGetMenuStrip changes both.
        /// </summary>
        protected virtual AdvancedSkinContextMenuStrip OnGetMenuContextStrip()
        {
            AdvancedSkinContextMenuStrip menuContextStrip = OnGetMenuStrip();
            menuContextStrip.ControlName = ESkinControlType.MenuContextStrip.ToString();
            return menuContextStrip;
        }

        /// <summary>
        /// Same layout as the menu strip, with its own AdvancedToolStripRenderer and
        /// ImageNotResizedInterval strips at both horizontal ends of the tool strip background.
        /// </summary>
        protected virtual AdvancedSkinToolStrip OnGetToolStrip()
        {
            AdvancedSkinToolStrip toolStrip = new AdvancedSkinToolStrip();
            toolStrip.ToolStripRenderer = new AdvancedToolStripRenderer();
            toolStrip.ImageRenderer.DefaultSkinImage = BaseSkinResources.toolStripBackground;
            var item = new NotResizedItem(ImageNotResizedInterval, ENotResizedPart.Start);
            toolStrip.ImageRenderer.NotResizedHorizontalItems.Add(item);
            item = new NotResizedItem(ImageNotResizedInterval, ENotResizedPart.End);
            toolStrip.ImageRenderer.NotResizedHorizontalItems.Add(item);
            return toolStrip;
        }

        /// <summary>
        /// Only the text color is set; everything else keeps the AdvancedSkinToolButton defaults.
        /// </summary>
        protected virtual AdvancedSkinToolButton OnGetToolItem()
        {
            AdvancedSkinToolButton toolItem = new AdvancedSkinToolButton();
            toolItem.ForeColor = Color.Black;
            return toolItem;
        }

        protected virtual AdvancedSkinForm OnGetMainFormSkin()
        {
            AdvancedSkinForm skin = new AdvancedSkinForm() {ControlName = "MainForm"};

            return skin;
        }

        /// <summary>
        /// Form skin with the default opacity mask from Resources and animated opening and closing
        /// at an AnimationSpeed of 30.
        /// </summary>
        protected virtual AdvancedSkinForm OnGetFormSkin()
        {
            AdvancedSkinForm skin = new AdvancedSkinForm
            {
                TopOpacityMask = Resources.DefaultOpacityMask,
                AnimationSpeed = 30,
                IsAnimateClosing = true,
                IsAnimateOpening = true
            };
            return skin;
        }

        /// <summary>
        /// Each renderer's image is assigned first, and then its ResetDefaultFinalSize is called.
        /// The vertical lists are cleared before adding, so only the strips below apply, whatever
        /// the new renderers start with. The track area keeps 1 unit at each end. The tracker keeps
        /// 2 at each end plus a 13-unit Middle part, 17 units in all.
        /// </summary>
        protected virtual AdvancedSkinScrollBarVert OnGetScrollBarVert()
        {
            AdvancedSkinScrollBarVert scrollVert = new AdvancedSkinScrollBarVert();
            scrollVert.TrackAreaRenderer.DefaultSkinImage = BaseSkinResources.scrollAreaVertBackground;
            scrollVert.TrackAreaRenderer.ResetDefaultFinalSize();
            scrollVert.TrackerRenderer.DefaultSkinImage = BaseSkinResources.scrollBarVertTracker;
            scrollVert.TrackerRenderer.ResetDefaultFinalSize();
            scrollVert.TrackAreaRenderer.NotResizedVerticalItems.Clear();
            scrollVert.TrackerRenderer.NotResizedVerticalItems.Clear();
            var item = new NotResizedItem(1, ENotResizedPart.Start);
            scrollVert.TrackAreaRenderer.NotResizedVerticalItems.Add(item);
            item = new NotResizedItem(1, ENotResizedPart.End);
            scrollVert.TrackAreaRenderer.NotResizedVerticalItems.Add(item);

            item = new NotResizedItem(2, ENotResizedPart.Start);
            scrollVert.TrackerRenderer.NotResizedVerticalItems.Add(item);
            item = new NotResizedItem(13, ENotResizedPart.Middle);
            scrollVert.TrackerRenderer.NotResizedVerticalItems.Add(item);
            item = new NotResizedItem(2, ENotResizedPart.End);
            scrollVert.TrackerRenderer.NotResizedVerticalItems.Add(item);

            // For the vertical bar, the UpLeft and DownRight renderers hold the up and down arrow
            // images.
            scrollVert.UpLeftRenderer.DefaultSkinImage = BaseSkinResources.scrollArrowUp;
            scrollVert.UpLeftRenderer.ResetDefaultFinalSize();
            scrollVert.DownRightRenderer.DefaultSkinImage = BaseSkinResources.scrollArrowDown;
            scrollVert.DownRightRenderer.ResetDefaultFinalSize();
            return scrollVert;
        }

        /// <summary>
        /// Mirrors OnGetScrollBarVert on the horizontal axis with the horizontal images. The
        /// tracker's Middle part is 8 instead of 13, so 12 units are marked in all.
        /// </summary>
        protected virtual AdvancedSkinScrollBarHor OnGetScrollBarHor()
        {
            AdvancedSkinScrollBarHor scrollHor = new AdvancedSkinScrollBarHor();
            scrollHor.TrackAreaRenderer.DefaultSkinImage = BaseSkinResources.scrollAreaBackground;
            scrollHor.TrackAreaRenderer.ResetDefaultFinalSize();
            scrollHor.TrackerRenderer.DefaultSkinImage = BaseSkinResources.scrollBarTracker;
            scrollHor.TrackerRenderer.ResetDefaultFinalSize();
            scrollHor.TrackAreaRenderer.NotResizedHorizontalItems.Clear();
            scrollHor.TrackerRenderer.NotResizedHorizontalItems.Clear();
            var item = new NotResizedItem(1, ENotResizedPart.Start);
            scrollHor.TrackAreaRenderer.NotResizedHorizontalItems.Add(item);
            item = new NotResizedItem(1, ENotResizedPart.End);
            scrollHor.TrackAreaRenderer.NotResizedHorizontalItems.Add(item);

            item = new NotResizedItem(2, ENotResizedPart.Start);
            scrollHor.TrackerRenderer.NotResizedHorizontalItems.Add(item);
            item = new NotResizedItem(8, ENotResizedPart.Middle);
            scrollHor.TrackerRenderer.NotResizedHorizontalItems.Add(item);
            item = new NotResizedItem(2, ENotResizedPart.End);
            scrollHor.TrackerRenderer.NotResizedHorizontalItems.Add(item);

            // For the horizontal bar, UpLeft holds the left arrow and DownRight the right arrow.
            scrollHor.UpLeftRenderer.DefaultSkinImage = BaseSkinResources.scrollArrowLeft;
            scrollHor.UpLeftRenderer.ResetDefaultFinalSize();
            scrollHor.DownRightRenderer.DefaultSkinImage = BaseSkinResources.scrollArrowRight;
            scrollHor.DownRightRenderer.ResetDefaultFinalSize();
            return scrollHor;
        }

        /// <summary>
        /// Public, unlike the other factories, and returns a default AdvancedSkinTextBox with
        /// nothing set.
        /// </summary>
        public virtual AdvancedSkinTextBox OnGetTextBox()
        {
            AdvancedSkinTextBox textBox = new AdvancedSkinTextBox();
            return textBox;
        }
        /// <summary>
        /// Like OnGetTextBox, returns a default AdvancedSkinTextSlider with nothing set.
        /// </summary>
        public virtual AdvancedSkinTextSlider OnGetTextSlider()
        {
            AdvancedSkinTextSlider textBox = new AdvancedSkinTextSlider();
            return textBox;
        }

        #endregion

        #region IAdvancedSkinCollectionProvider Members

        /// <summary>
        /// Event is triggered when programmer trying to get skin element
        /// </summary>
        public event EventHandler<SkinEventArgs> SkinDiscovered;

        /// <summary>
        /// Event is triggered When control trying to find own skin element, but only with name it knows 
        /// (which provides CHANGING THIS NAME TO OTHER)
        /// </summary>
        public event EventHandler<SkinNameEventArgs> SkinNameDiscovered;

        /// <summary>
        /// Specify is skin is ready to give elements
        /// </summary>
        [Browsable(false)]
        public bool IsReady
        {
            get { return _isReady; }
        }

        /// <summary>
        /// Specify is SkinDiscovered event should be raised
        /// </summary>
        public bool IsRaiseSkinDiscovered
        {
            get { return _isRaiseSkinDiscovered; }
            set { _isRaiseSkinDiscovered = value; }
        }

        /// <summary>
        /// Specify is SkinNameDiscovered event should be raised
        /// </summary>
        public bool IsRaiseSkinNameDiscovered
        {
            get { return _isRaiseSkinNameDiscovered; }
            set { _isRaiseSkinNameDiscovered = value; }
        }

        /// <summary>
        /// Gets last loaded or default IAsvancedSkinCollection
        /// </summary>
        [Browsable(false)]
        public AdvancedSkinCollection SkinCollection
        {
            get
            {
                // The null check happens inside the lock, so two threads reading at once cannot
                // both build a collection.
                lock (_lock)
                {
                    if (_skinCollection == null)
                    {
                        InitializeSkinCollection();
                    }
                }
                // Read after the lock is released. The field is assigned only in
                // InitializeSkinCollection and never reset, so once built, the same collection is
                // returned on every read.
                return _skinCollection;
            }
        }


        public void SaveSkinCollection(AdvancedSkinCollection collection)
        {
        }

        /// <summary>
        /// Event is triggered after SkinDiscovered event
        /// </summary>
        /// <param name="args">Arguments</param>
        private void OnSkinDiscovered(SkinEventArgs args)
        {
            // Copies the delegate to a local before the null check, so a handler removed on
            // another thread between the check and the call cannot cause a NullReferenceException.
            EventHandler<SkinEventArgs> handler = SkinDiscovered;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Event is triggered after SkinNameDiscovered event
        /// </summary>
        protected virtual void OnSkinNameDiscovered(SkinNameEventArgs args)
        {
            // Protected virtual, so a subclass can intercept renaming. GetSkinElement calls it
            // only when IsRaiseSkinNameDiscovered is true and SkinNameDiscovered has a handler, so
            // an override alone is not reached through GetSkinElement.
            EventHandler<SkinNameEventArgs> handler = SkinNameDiscovered;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        /// <summary>
        /// Get skin element with specified name
        /// </summary>
        /// <param name="controlName">String name of the element</param>
        /// <returns>AdvancedSkinControl element</returns>
        /// <remarks>
        /// Function will call SkinDiscovered and SkinNameDiscovered, and will pass results from that events.
        /// </remarks>
        public AdvancedSkinControl GetSkinElement(string controlName, IAdvancedControl control)
        {
            //call events
            if (IsRaiseSkinNameDiscovered && SkinNameDiscovered != null)
            {
                // Both the original and the supposed name start as the requested name, so a
                // handler that changes nothing leaves the lookup unchanged. For a request of
                // FormCloseTool, a handler that sets SupposedSkinName to FormClose makes the
                // lookup use FormClose.
                var args = new SkinNameEventArgs(controlName, controlName, control);
                OnSkinNameDiscovered(args);
                // Cancel, or a null or empty suggestion, turns the name into string.Empty rather
                // than restoring the original, so the lookup below runs with an empty name.
                if (args.Cancel || string.IsNullOrEmpty(args.SupposedSkinName))
                {
                    controlName = string.Empty;
                }
                else
                {
                    controlName = args.SupposedSkinName;
                }
            }

            // Reads SkinCollection, so the first call here builds the collection.
            var result = SkinCollection.GetSkinElement(controlName);
            if (IsRaiseSkinDiscovered && SkinDiscovered != null)
            {
                // As with the name event, the found element starts as both original and supposed,
                // and a handler can swap in another element. Cancel, or a null
                // SupposedSkinControl, makes the method return null even when the lookup found an
                // element.
                var args = new SkinEventArgs(result, result, control);
                OnSkinDiscovered(args);
                if (args.Cancel || args.SupposedSkinControl == null)
                {
                    result = null;
                }
                else
                {
                    result = args.SupposedSkinControl;
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Get skin element with specified ESkinControlType
        /// </summary>
        /// <param name="controlName">ESkinControlType of the element</param>
        /// <returns>AdvancedSkinControl element</returns>
        /// <remarks>
        /// Function will call SkinDiscovered and SkinNameDiscovered, and will pass results from that events.
        /// </remarks>
        public AdvancedSkinControl GetSkinElement(ESkinControlType controlName, IAdvancedControl control)
        {
            // Converts the enum to its member name, the same form the factories use for
            // ControlName, then goes through the string overload with its events.
            return GetSkinElement(controlName.ToString(), control);
        }

        #region IAdvancedSkinCollectionProvider Members

        /// <summary>
        /// Event is triggered when collection should be changed
        /// </summary>
        public event EventHandler SkinCollectionChanged;

        #endregion

        public event EventHandler IsReadyChanged;

        /// <summary>
        /// Virtual so a derived theme can supply its own display name.
        /// </summary>
        public virtual string ThemeName
        {
            get { return "Picture Editor Theme"; }
        }

        /// <summary>
        /// In the base class this returns the same text as ThemeName. A derived theme overrides it
        /// to give its own identifier.
        /// </summary>
        public virtual string ThemeGuid
        {
            get { return "Picture Editor Theme"; }
        }
    }
}
