using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using NewHelpers;
using NewHelpers.Helpers;
using NewHelpers.Logging;
using NewUIControls.Helpers;
using NewUIControls.Properties;
using NewUIControls.SkinComponents;
using NewUIControls.SkinRenderers;
using Pair = NewHelpers.Helpers.Pair<System.Windows.Forms.SizeType, float>;
namespace NewUIControls {
	/// <summary>
	/// This Control and its resizers support ISkinComponent. You should enable <see cref="IsSkinAllowed"/> property for this.
	/// <para>You should use property <see cref="AdvancedImageRenderer.DefaultSkinImage"/> for <see cref="AdvancedImageRenderer"/>'s to set skin image of <see cref="AdvancedImageRenderer"/> when SkinTable used.</para><para>If you want to add new Control, you should:</para>
	/// <para>1) Public cast parameters controlName and skinImage to SkinRendererManager for all ISkinComponents.</para>
	/// <para>2) You should always pick skinImage from SkinRendererManager, when implement ApplySkin, if you have multiple <see cref="AdvancedImageRenderer"/>'s, all of them should pick their images from SkinRendererManager.</para>
	/// <para>Standard size of any image is: Minimum Width = 1 px, Minimum Height = 1 px.</para>
	/// </summary>
	public class AdvancedTableLayoutPanel : TableLayoutPanel, IAdvancedControl, ISupportInitialize {
		/// <summary>
		/// Represents size and plane of gripped area.
		/// </summary>
		public class GripedArea {
			private readonly EAllowResize _resizePlane;
			private readonly int _index;

			/// <summary>
			/// Constructs new object.
			/// </summary>
			/// <param name="resizePlane">Resize plane.</param>
			/// <param name="index">Splitter – non-splitter index(1 splitter located between 1 and 2 non-splitters(cells)) between zero and check count of Rows and count of Columns – 1(cells around splitters).</param>
			public GripedArea(EAllowResize resizePlane, int index) {
				_resizePlane = resizePlane;
				_index = index;
			}

			/// <see cref="GripedArea.ResizePlane"/>
			public EAllowResize ResizePlane {
				get { return _resizePlane; }
			}

			/// <see cref="GripedArea.Index"/>
			public int Index {
				get { return _index; }
			}

			/// <summary>
			/// Checks for equality of two <see cref="GripedArea"/>.
			/// </summary>
			public bool Equals(GripedArea obj) {
				if (ReferenceEquals(null, obj)) {
					return false;
				}
				if (ReferenceEquals(this, obj)) {
					return true;
				}
				// Two areas are equal when plane and index match, so GripedArea.Empty compares by
				// value, though == elsewhere compares references.
				return Equals(obj._resizePlane, _resizePlane) && obj._index == _index;
			}

			/// <summary>
			/// Checks for equality of two <see cref="GripedArea"/>.
			/// </summary>
			public override bool Equals(Object obj) {
				if (ReferenceEquals(null, obj)) {
					return false;
				}
				if (ReferenceEquals(this, obj)) {
					return true;
				}
				if (obj.GetType() != typeof(GripedArea)) {
					return false;
				}
				return Equals((GripedArea)obj);
			}

			/// <summary>
			/// Overridden overflow protected method.
			/// </summary>
			public override int GetHashCode() {
				// Multiplying by 397 and XOR with the index spreads plane and index into one hash;
				// overflow wraps unchecked.
				return (_resizePlane.GetHashCode() * 397) ^ _index;
			}

			/// <summary>
			/// <see cref="GripedArea"/> contains empty <see cref="GripedArea"/>. ResizePlane is <see cref="EAllowResize.None"/>, Index is -1.
			/// </summary>
			public static readonly GripedArea Empty = new GripedArea(EAllowResize.None, -1);
		}

		private int _resizePerformanceIterator;
		private readonly int _resizePerformanceRange = 8;

		protected bool _isFirstInit = true;
		protected readonly AdvancedImageRenderer _advancedImageRenderer = new AdvancedImageRenderer();
		protected AdvancedImageRenderer _vertResizer;
		protected AdvancedImageRenderer _horResizer;
		protected bool _isDefferedPaint;
		protected bool _isSkinAllowed;
		protected bool _isInit;
		protected SolidBrush _backgroundBrush;
		protected GripedArea _gripedArea = GripedArea.Empty;
		protected bool _fullOpaque = false;

		#region DesignerProperties

		private EAllowResize _allowResize;

		protected ESkinControlType _skinControlType = ESkinControlType.PanelPictureEx;
		protected string _customSkinControlType = ESkinControlType.TableLayoutPanel.ToString();
		protected Color _backgroundColor = Color.Empty;

		private readonly List<int> _verticalMinSizes = new List<int>();
		private readonly List<int> _horizontalMinSizes = new List<int>();

		#endregion

		#region IsDirectDraw

		/// <summary>
		/// If <see cref="AdvancedImageRenderer.IsDirectDraw"/> true, OnPaint events will be
		/// raised from Application.Run(MainWindow) - GUI thread, if you use background thread for
		/// redrawing then exception will be raised.
		/// </summary>
		[Category("Image Parameters")]
		[Description(
			"Draw skin image without caching directly to Graphics. Do not use if control can be resized or has size different from skin image size."), DefaultValue(false)]
		public bool IsDirectDraw {
			get { return _advancedImageRenderer.IsDirectDraw; }
			set { _advancedImageRenderer.IsDirectDraw = value; }
		}

		#endregion

		#region Event Requests

		private EventHandler ResizersPositionChangeHelper;

		/// <summary>
		/// Resizers Position Change Event - for get new all sizes of columns and rows 
		/// if you resize control by some resizer mouse-gripped control or on your own.
		/// This event is generated every time.
		/// </summary>
		public event EventHandler ResizersPositionChange {
			add {
				lock (this) {
					ResizersPositionChangeHelper += value;
				}
			}
			remove {
				lock (this) {
					ResizersPositionChangeHelper -= value;
				}
			}
		}

		private EventHandler ResizersOnPositionChangedHelper;

		/// <summary>
		/// Resizers Position Changed Event - for get new all sizes of columns and rows 
		/// if you resize control by some resizer mouse-gripped control or on your own.
		/// This event is generated once by MouseUp.
		/// </summary>
		public event EventHandler ResizersPositionChanged {
			add {
				lock (this) {
					ResizersOnPositionChangedHelper += value;
				}
			}
			remove {
				lock (this) {
					ResizersOnPositionChangedHelper -= value;
				}
			}
		}

		[NonSerialized]
		private EventHandler<CancelEventArgs> CheckingMinSizesHelper;

		/// <summary>
		/// By this event you can control process of resizing: here you should suspend updating until your code is finished.
		/// If you don't want do any special actions, you shouldn't subscribe to this event, because your UI updater will be
		/// suspended while this event not finish.
		/// </summary>
		public event EventHandler<CancelEventArgs> CheckingMinSizes {
			add {
				lock (this) {
					CheckingMinSizesHelper += value;
				}
			}
			remove {
				lock (this) {
					CheckingMinSizesHelper -= value;
				}
			}
		}

		protected void OnCheckingMinSizes(CancelEventArgs e) {
			EventHandler<CancelEventArgs> cheged = CheckingMinSizesHelper;
			if (cheged != null) {
				cheged(this, e);
			}
		}

		protected void OnResizersPositionChange() {
			EventHandler cheged = ResizersPositionChangeHelper;
			if (cheged != null) {
				cheged(this, EventArgs.Empty);
			}
		}

		protected void OnResizersPositionChanged() {
			EventHandler cheged = ResizersOnPositionChangedHelper;
			if (cheged != null) {
				cheged(this, EventArgs.Empty);
			}
		}

		#endregion

		#region DesignerProperties

		[Category("Image Parameters")]
		[Description(
			"If QualityManager has PerformanceType = EPerformanceType.Slow and IsAllowSimpleOptimization is True, Renderer uses this color(if not equals Color.Empty) for filling ClientRectangle."),
		DefaultValue(null)]
		public Nullable<Color> SimpleBackgroundColor {
			get { return _advancedImageRenderer.SimpleBackgroundColor; }
			set { _advancedImageRenderer.SimpleBackgroundColor = value; }
		}

		[Category("Image Parameters")]
		[Description(
			"If QualityManager has PerformanceType = EPerformanceType.Slow and this Propery is True, then Renderer omits skin image and fills ClientRectangle with picked from skin image(from center) color."), DefaultValue(true)]
		public bool IsAllowSimpleOptimization {
			get { return _advancedImageRenderer.IsAllowSimpleOptimization; }
			set { _advancedImageRenderer.IsAllowSimpleOptimization = value; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Behavior"), Browsable(true)]
		public List<int> VerticalMinSizes {
			get { return _verticalMinSizes; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Category("Behavior"), Browsable(true)]
		public List<int> HorizontalMinSizes {
			get { return _horizontalMinSizes; }
		}

		[Category("Behavior"), Browsable(true), DefaultValue(EAllowResize.None)]
		public EAllowResize AllowResize {
			get { return _allowResize; }
			set {
				if (_allowResize == value) {
					return;
				}
				_allowResize = value;

				// A disallowed plane gets a zero-size resizer; an allowed one spans the full
				// control width or height at its image thickness.
				this._horResizer.FinalSize = (_allowResize & EAllowResize.Horizontal) == 0 ? new Size(0, 0) : new Size(this.Width, this._horResizer.StateSize.Height);
				this._vertResizer.FinalSize = (_allowResize & EAllowResize.Vertical) == 0 ? new Size(0, 0) : new Size(this._vertResizer.StateSize.Width, this.Height);

				Invalidate();
			}
		}

		[Browsable(false)]
		public Size ImageOriginalSize {
			get { return _advancedImageRenderer.StateSize; }
		}

		[Category("Image Parameters")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual BindingList<NotResizedItem> NotResizedCustomHorizontalItems {
			get {
				return _advancedImageRenderer.NotResizedHorizontalItems;
			}
		}

		[Category("Image Parameters")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual BindingList<NotResizedItem> NotResizedCustomVerticalItems {
			get {
				return _advancedImageRenderer.NotResizedVerticalItems;
			}
		}

		[Category("Image Parameters")]
		[DefaultValue(null)]
		public virtual Image Image {
			get { return _advancedImageRenderer.SkinImage; }
			set { _advancedImageRenderer.SkinImage = value; }
		}

		[Category("Image Parameters")]
		[DefaultValue(ENotResizedSource.Default)]
		public ENotResizedSource NotResizedSource {
			get { return _advancedImageRenderer.NotResizedSource; }
			set { _advancedImageRenderer.NotResizedSource = value; }
		}

		[Category("Appearance")]
		[Browsable(false)]
		[DefaultValue(true)]
		public virtual bool FullOpaque {
			get { return _fullOpaque; }
			set { _fullOpaque = value; }
		}

		[Category("Appearance")]
		[Browsable(false)]
		[DefaultValue(typeof(Color), "Empty")]
		public virtual Color BackgroundColor {
			get { return _backgroundColor; }
			set { _backgroundColor = value; }
		}

		[Browsable(false)]
		public Size VertResizerSize {
			get { return this._vertResizer.StateSize; }
		}

		[Browsable(false)]
		public Size HorResizerSize {
			get { return this._horResizer.StateSize; }
		}

		/// <summary>
		/// This property allow get or set vertSplitter resizer image. This image uses by VertResizerRenderer.
		/// </summary>
		[Category("Resizer Parameters")]
		[DefaultValue(null)]
		public Image VertResizerSkinImage {
			get { return this._vertResizer.SkinImage; }
			set { this._vertResizer.SkinImage = value; }
		}

		/// <summary>
		/// Vertical Items for not resizing.
		/// </summary>
		[Category("Resizer Parameters")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BindingList<NotResizedItem> VertResizerNotResizedCustomVerticalItems {
			get { return _vertResizer.NotResizedVerticalItems; }
		}

		/// <summary>
		/// Horizontal Items for not resizing.
		/// </summary>
		[Category("Resizer Parameters")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BindingList<NotResizedItem> VertResizerNotResizedCustomHorizontalItems {
			get { return _vertResizer.NotResizedHorizontalItems; }
		}

		/// <summary>
		/// This property allow get or set horSplitter resizer image. This image uses by HorResizerRenderer.
		/// </summary>
		[Category("Resizer Parameters")]
		[DefaultValue(null)]
		public Image HorResizerSkinImage {
			get { return this._horResizer.SkinImage; }
			set {
				this._horResizer.SkinImage = value;
			}
		}

		/// <summary>
		/// Vertical Items for not resizing.
		/// </summary>
		[Category("Resizer Parameters")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BindingList<NotResizedItem> HorResizerNotResizedCustomHorizontalItems {
			get { return _horResizer.NotResizedHorizontalItems; }
		}

		/// <summary>
		/// Horizontal Items for not resizing.
		/// </summary>
		[Category("Resizer Parameters")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public BindingList<NotResizedItem> HorResizerNotResizedCustomVerticalItems {
			get { return _horResizer.NotResizedVerticalItems; }
		}

		#endregion

		public AdvancedTableLayoutPanel() {
			this._advancedImageRenderer.RaisedForceRedraw += AdvancedImageRendererOnRaisedForceRedraw;
			this._advancedImageRenderer.FinalSize = this.Size;

			InitializeResizers();

			this.SetStyle(ControlStyles.ContainerControl, true);
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.SetStyle(ControlStyles.Selectable, true);

			InitializeMe();
		}

		private void InitializeMe() {
			this.BackColor = Color.Transparent;
			this.NotResizedCustomHorizontalItems.AddingNew += NotResizedItemsOnAddingNew;
			this.NotResizedCustomVerticalItems.AddingNew += NotResizedItemsOnAddingNew;
		}

		#region Image Resizers

		private void InitializeResizers() {
			this._vertResizer = new AdvancedImageRenderer();
			this._vertResizer.ControlName = @"SplitterResizer.Vert";
			this._vertResizer.RaisedForceRedraw += AdvancedImageRendererOnRaisedForceRedraw;

			this._horResizer = new AdvancedImageRenderer();
			this._horResizer.ControlName = "SplitterResizer.Hor";
			this._horResizer.RaisedForceRedraw += AdvancedImageRendererOnRaisedForceRedraw;

			if (UIEnvironment.DesignMode) {
				this._vertResizer.DefaultSkinImage = Resources.ResizerVert;
				this._vertResizer.NotResizedDefaultVerticalItems.Add(new NotResizedItem(5, ENotResizedPart.Start));
				// The middle part is the image height minus 16, the 5 px start and end parts plus
				// spare pixels.
				this._vertResizer.NotResizedDefaultVerticalItems.Add(new NotResizedItem(this._vertResizer.DefaultSkinImage.Height - 16, ENotResizedPart.Middle));
				this._vertResizer.NotResizedDefaultVerticalItems.Add(new NotResizedItem(5, ENotResizedPart.End));

				this._horResizer.DefaultSkinImage = Resources.ResizerHor;
				this._horResizer.NotResizedDefaultHorizontalItems.Add(new NotResizedItem(5, ENotResizedPart.Start));
				this._horResizer.NotResizedDefaultHorizontalItems.Add(new NotResizedItem(this._horResizer.DefaultSkinImage.Width - 16, ENotResizedPart.Middle));
				this._horResizer.NotResizedDefaultHorizontalItems.Add(new NotResizedItem(5, ENotResizedPart.End));
				this._horResizer.NotResizedSource = ENotResizedSource.PreferSkin;
			}
		}

		#endregion

		#region ResizersInfo

		/// <summary>
		/// Saves resizers info. Doesn't have fields assosiated with any specific options which can be used while resizing.
		/// <para/>Returns info that can be restored with <see cref="RestoreResizersInfo(ResizersInfo)"/>
		/// </summary>
		/// <returns>Resizers info serialized.</returns>
		public ResizersInfo SaveResizersInfo() {
			return SaveResizersInfo(EAllowResize.Both);
		}

		/// <summary>
		/// Saves resizers info. Doesn't have fields assosiated with any specific options which can be used while resizing.
		/// <para/>Returns info that can be restored with <see cref="RestoreResizersInfo(ResizersInfo)"/>
		/// </summary>
		/// <param name="neededResizers">What resizers needed to be saved</param>
		/// <returns>Resizers info.</returns>
		public ResizersInfo SaveResizersInfo(EAllowResize neededResizers) {
			//saving columns styles and their widths
			List<Pair> columnSizes = new List<Pair>(this.ColumnStyles.Count);
			foreach (ColumnStyle cs in this.ColumnStyles) {
				columnSizes.Add(new Pair(cs.SizeType, cs.Width));
			}

			//saving rows styles and their widths
			List<Pair> rowSizes = new List<Pair>(this.RowStyles.Count);
			foreach (RowStyle rs in this.RowStyles) {
				rowSizes.Add(new Pair(rs.SizeType, rs.Height));
			}

			return new ResizersInfo(neededResizers, columnSizes, rowSizes);
		}

		/// <summary>
		/// Restores sizes of resizers. Doesn't have fields assosiated with any specific options which can be used while resizing.
		/// </summary>
		/// <param name="serializedInfo">Info that was serialized with <see cref="SaveResizersInfo()"/></param>
		public void RestoreResizersInfo(string serializedInfo) {
			RestoreResizersInfo(new ResizersInfo(serializedInfo));
		}

		/// <summary>
		/// Restores sizes of resizers. Doesn't have fields assosiated with any specific options which can be used while resizing.
		/// </summary>
		/// <param name="storedResizersInfo">Info that was got with <see cref="SaveResizersInfo()"/></param>
		public void RestoreResizersInfo(ResizersInfo storedResizersInfo) {
			// BeginInit defers painting and SuspendLayout batches style changes; both are undone
			// only after every stored style is applied.
			BeginInit();

			this.SuspendLayout();

			//restoring columns info
			if ((storedResizersInfo.NeededResizers & EAllowResize.Vertical) != 0) {
				for (int i = 0; i < storedResizersInfo.Columns.Count; i++) {
					Pair colInfo = storedResizersInfo.Columns[i];
					if (i >= this.ColumnStyles.Count) {
						//do not set styles to not existing columns
						break;
					}
					this.ColumnStyles[i].SizeType = colInfo.First;
					this.ColumnStyles[i].Width = colInfo.Second;
				}
			}

			//restoring rows info
			if ((storedResizersInfo.NeededResizers & EAllowResize.Horizontal) != 0) {
				for (int i = 0; i < storedResizersInfo.Rows.Count; i++) {
					Pair rowInfo = storedResizersInfo.Rows[i];
					if (i >= this.RowStyles.Count) {
						//do not set styles to not existing rows
						break;
					}
					this.RowStyles[i].SizeType = rowInfo.First;
					this.RowStyles[i].Height = rowInfo.Second;
				}
			}

			this.ResumeLayout(true);

			EndInit();
		}

		/// <summary>
		/// Represents Resizers info(which resizers presented, widths for Columns, heights for Rows)
		/// <see cref="SaveResizersInfo()" />, <see cref="RestoreResizersInfo(NewUIControls.AdvancedTableLayoutPanel.ResizersInfo)" />
		/// </summary>
		public class ResizersInfo {
			private const String StrType = "Type";
			private const String StrCountRows = "CountR";
			private const String StrCountColumns = "CountC";
			private const String StrColumnType = "cT";
			private const String StrColumnWidth = "cW";
			private const String StrRowType = "rT";
			private const String StrRowHeight = "rH";
			protected const int CurrentVersion = 1;

			private EAllowResize _neededResizers;
			private List<Pair> _columns;
			private List<Pair> _rows;

			internal ResizersInfo(EAllowResize neededResizers, List<Pair> columns, List<Pair> rows) {
				this._neededResizers = neededResizers;
				this._columns = columns;
				this._rows = rows;
			}

			public ResizersInfo(String serializedInfo) {
				Initialize(serializedInfo);
			}

			/// <summary>
			/// What resizers are saved automatically restricts resizers which can be changed while <see cref="AdvancedTableLayoutPanel.RestoreResizersInfo(ResizersInfo)"/>.
			/// </summary>
			public EAllowResize NeededResizers {
				get { return _neededResizers; }
			}

			internal List<Pair> Columns {
				get { return _columns; }
			}

			internal List<Pair> Rows {
				get { return _rows; }
			}

			private void Initialize(String serializedInfo) {
				if (String.IsNullOrEmpty(serializedInfo)) {
					throw new ArgumentException("Given serialized string doesn't have any info", "serializedInfo");
				}
				// Only version 1 is parsed; any other version leaves empty column and row lists
				// with resizers from the default.
				int version = ParamsParser.Default.GetParametersVersion(serializedInfo);
				_columns = new List<Pair>();
				_rows = new List<Pair>();
				switch (version) {
					case 1:
						Dictionary<String, String> infoValues = ParamsParser.Default.ParseParameters(serializedInfo);
						if (infoValues.ContainsKey(StrType)) {
							_neededResizers = (EAllowResize)Convert.ToInt32(infoValues[StrType]);
							infoValues.Remove(StrType);
						}
						int countC = 0, countR = 0;
						if (infoValues.ContainsKey(StrCountColumns)) {
							countC = Convert.ToInt32(infoValues[StrCountColumns]);
							infoValues.Remove(StrCountColumns);
						}
						if (infoValues.ContainsKey(StrCountRows)) {
							countR = Convert.ToInt32(infoValues[StrCountRows]);
							infoValues.Remove(StrCountRows);
						}
						// Arrays are sized from the stored counts; an index at or beyond the
						// count, or a missing width or height key, throws.
						Pair[] columnsArr = new Pair[countC];
						Pair[] rowsArr = new Pair[countR];

						foreach (KeyValuePair<String, String> pair in infoValues) {
							// Width and height keys are read through their type keys, so entries
							// without a matching type key are ignored.
							if (pair.Key.StartsWith(StrColumnType)) { //found column type
								int index = Convert.ToInt32(pair.Key.Replace(StrColumnType, String.Empty));
								Single width = Convert.ToSingle(infoValues[StrColumnWidth + index]);
								columnsArr[index] = new Pair((SizeType)Convert.ToInt32(pair.Value), width);
							}
							if (pair.Key.StartsWith(StrRowType)) { //found row type
								int index = Convert.ToInt32(pair.Key.Replace(StrRowType, String.Empty));
								Single height = Convert.ToSingle(infoValues[StrRowHeight + index]);
								rowsArr[index] = new Pair((SizeType)Convert.ToInt32(pair.Value), height);
							}
						}
						_columns = new List<Pair>(columnsArr);
						_rows = new List<Pair>(rowsArr);
						break;
					default:
						break;
				}
			}

			/// <summary>
			/// Writes the plane flags, counts, then a type and size per index, in the format
			/// Initialize reads back.
			/// </summary>
			public String GetSerializedString() {
				Dictionary<String, String> infoValues = new Dictionary<string, string>();
				infoValues.Add(StrType, ((int)_neededResizers).ToString());
				infoValues.Add(StrCountColumns, _columns.Count.ToString());
				infoValues.Add(StrCountRows, _rows.Count.ToString());

				for (int i = 0; i < _columns.Count; i++) {
					Pair pair = _columns[i];
					infoValues.Add(StrColumnType + i, ((int)pair.First).ToString());
					// Sizes are written with the current culture, matching Convert.ToSingle on
					// read only under the same culture.
					infoValues.Add(StrColumnWidth + i, pair.Second.ToString());
				}
				for (int i = 0; i < _rows.Count; i++) {
					Pair pair = _rows[i];
					infoValues.Add(StrRowType + i, ((int)pair.First).ToString());
					infoValues.Add(StrRowHeight + i, pair.Second.ToString());
				}

				return ParamsParser.Default.GenerateParameters(CurrentVersion, infoValues);
			}
		}
		#endregion

		#region AdvancedImageRenderers Event Handle

		private void AdvancedImageRendererOnRaisedForceRedraw(object sender, EventArgs e) {
			Invalidate();
		}

		#endregion

		#region Handle event OnResize

		private void NotResizedItemsOnAddingNew(object sender, AddingNewEventArgs e) {
			if (e.NewObject == null)
				e.NewObject = new NotResizedItem();
			NotResizedItem item = e.NewObject as NotResizedItem;
			if (item != null) {
				item.ItemChanged += NotResizedItemOnItemChanged;
			}
		}

		private void NotResizedItemOnItemChanged(object sender, EventArgs e) {
			this._advancedImageRenderer.ForceRedraw();
		}

		private void NotResizedItemsOnListChanged(object sender, ListChangedEventArgs e) {
			this._advancedImageRenderer.ForceRedraw();
		}

		private bool _isSuspendLayout;
		protected override void OnResize(EventArgs e) {
			//allows resizing when size is zero
			if (UIInformer.IsSuspendLayout) {
				if (!_isSuspendLayout) {
					//suspend layout only once
					base.SuspendLayout();
				}
				_isSuspendLayout = true;
			} else {
				if (_isSuspendLayout) {
					//resume layout only once
					ResumeLayout();
					_isSuspendLayout = false;
				}
			}

			base.OnResize(e);

			// Renderer sizes are updated before the min-size check so divider images already match
			// the new control size.
			UpdateRendererSizes();

			CheckMinSizesAfterResizing();
		}

		private void UpdateRendererSizes() {
			if ((this.AllowResize & EAllowResize.Horizontal) != 0) {
				this._horResizer.FinalSize = new Size(this.Width, this._horResizer.StateSize.Height);
			}
			if ((this.AllowResize & EAllowResize.Vertical) != 0) {
				this._vertResizer.FinalSize = new Size(this._vertResizer.StateSize.Width, this.Height);
			}
			this._advancedImageRenderer.FinalSize = this.Size;
		}

		private void CheckMinSizesAfterResizing() {
			// Tracks whether BeginInit and SuspendLayout were called, so finally resumes exactly
			// once even if an exception interrupts the correction.
			bool needRestitution = false;

			try {
				// An empty size is skipped because percent recalculation below divides by the
				// control height or width.
				if (this.Size == Size.Empty) {
					return;
				}
				if (UIEnvironment.DesignMode) {
					return;
				}

				CancelEventArgs ea = new CancelEventArgs();
				// Subscribers can cancel the whole correction for this resize.
				OnCheckingMinSizes(ea);
				if (ea.Cancel) {
					return;
				}

				if ((this.AllowResize & EAllowResize.Horizontal) != 0) {
					// Corrections run only when there is exactly one minimum per row; otherwise a
					// mismatch is logged with both lists, and only when both lists are non-empty.
					if (this.HorizontalMinSizes.Count == this.RowStyles.Count) {
						int[] rowHeights = this.GetRowHeights();
						int i = 0;
						// Every row but the last takes its shortfall from the following row.
						// Example: heights 40 and 100 with min 60 set row 0 to 60 and row 1 to 80.
						for (; i < rowHeights.Length - 1; i++) {
							int height = rowHeights[i];
							int minHeight = this.HorizontalMinSizes[i];
							if (height < minHeight) {
								//fix the size
								if (!needRestitution) {
									BeginInit();
									SuspendLayout();
									needRestitution = true;
								}
								int delta = minHeight - height;
								RowStyle rs = (RowStyle)this.RowStyles[i];
								if (rs.SizeType == SizeType.Percent) {
									// Percent heights are expressed against the full control
									// height. Example: 60 px in a 300 px panel becomes 20.
									rs.Height = ((float)minHeight / (float)this.Height) * 100f;
								} else {
									rs.Height = (float)minHeight;
								}

								int newValue = rowHeights[i + 1] - delta;
								// A negative remainder is replaced by 10 px rather than 0.
								if (newValue < 0) {
									newValue = 10;
								}
								RowStyle rs2 = (RowStyle)this.RowStyles[i + 1];
								if (rs2.SizeType == SizeType.Percent) {
									rs2.Height = ((float)newValue / (float)this.Height) * 100f;
								} else {
									rs2.Height = (float)newValue;
								}
							}
						}
						// The last row has no follower, so it borrows from the previous row; i
						// equals Length-1 after the loop.
						if (rowHeights.Length > 1) {
							int lastHeight = rowHeights[i];
							int lastMinSize = this.HorizontalMinSizes[i];
							if (lastHeight < lastMinSize) {
								//fix the size
								if (!needRestitution) {
									BeginInit();
									SuspendLayout();
									needRestitution = true;
								}
								int delta = lastMinSize - rowHeights[i];
								RowStyle rs = (RowStyle)this.RowStyles[i];
								if (rs.SizeType == SizeType.Percent) {
									rs.Height = ((float)lastMinSize / (float)this.Height) * 100f;
								} else {
									rs.Height = (float)lastMinSize;
								}

								int newValue = rowHeights[i - 1] - delta;
								if (newValue < 0) {
									newValue = 10;
								}
								RowStyle rs2 = (RowStyle)this.RowStyles[i - 1];
								if (rs2.SizeType == SizeType.Percent) {
									rs2.Height = ((float)newValue / (float)this.Height) * 100f;
								} else {
									rs2.Height = (float)newValue;
								}
							}
						}
					} else {
						if (this.RowStyles.Count > 0 && this.HorizontalMinSizes.Count > 0) {
							StringBuilder sb = new StringBuilder();
							foreach (RowStyle rs in this.RowStyles) {
								sb.AppendFormat("{0}, {1}; ", rs.SizeType, rs.Height);
							}
							String str1 = sb.ToString();
							sb = new StringBuilder();
							foreach (int ms in this.HorizontalMinSizes) {
								sb.AppendFormat("{0}; ", ms);
							}
							String str2 = sb.ToString();
							LogWriter.AddException(new Exception(String.Format("AdvancedTableLayoutPanel '{0}' caused error 'Count of rows({1}:{3}) not equal to count of HorizontalMinSizes({2}:{4})'.", Name, this.RowStyles.Count, this.HorizontalMinSizes.Count, str1, str2)));
						}
					}
				}
				if ((this.AllowResize & EAllowResize.Vertical) != 0) {
					if (this.VerticalMinSizes.Count == this.ColumnStyles.Count) {
						int[] colWidths = this.GetColumnWidths();
						int i = 0;
						// Columns follow the same rule as rows, borrowing from the next column and
						// the last from the previous one.
						for (; i < colWidths.Length - 1; i++) {
							int width = colWidths[i];
							int minWidth = this.VerticalMinSizes[i];
							if (width < minWidth) {
								//fix the size
								if (!needRestitution) {
									BeginInit();
									SuspendLayout();
									needRestitution = true;
								}
								int delta = minWidth - width;
								ColumnStyle cs = (ColumnStyle)this.ColumnStyles[i];
								if (cs.SizeType == SizeType.Percent) {
									cs.Width = ((float)minWidth / (float)this.Width) * 100f;
								} else {
									cs.Width = (float)minWidth;
								}

								int newValue = colWidths[i + 1] - delta;
								if (newValue < 0) {
									newValue = 10;
								}
								ColumnStyle cs2 = (ColumnStyle)this.ColumnStyles[i + 1];
								if (cs2.SizeType == SizeType.Percent) {
									cs2.Width = ((float)newValue / (float)this.Width) * 100f;
								} else {
									cs2.Width = (float)newValue;
								}
							}
						}
						if (colWidths.Length > 1) {
							int lastWidth = colWidths[i];
							int lastMinSize = this.VerticalMinSizes[i];
							if (lastWidth < lastMinSize) {
								//fix the size
								if (!needRestitution) {
									BeginInit();
									SuspendLayout();
									needRestitution = true;
								}
								int delta = lastMinSize - colWidths[i];
								ColumnStyle cs = (ColumnStyle)this.ColumnStyles[i];
								if (cs.SizeType == SizeType.Percent) {
									cs.Width = ((float)lastMinSize / (float)this.Width) * 100f;
								} else {
									cs.Width = (float)lastMinSize;
								}

								int newValue = colWidths[i - 1] - delta;
								if (newValue < 0) {
									newValue = 10;
								}
								ColumnStyle cs2 = (ColumnStyle)this.ColumnStyles[i - 1];
								if (cs2.SizeType == SizeType.Percent) {
									cs2.Width = ((float)newValue / (float)this.Width) * 100f;
								} else {
									cs2.Width = (float)newValue;
								}
							}
						}
					} else {
						if (this.ColumnStyles.Count > 0 && this.VerticalMinSizes.Count > 0) {
							StringBuilder sb = new StringBuilder();
							foreach (ColumnStyle cs in this.ColumnStyles) {
								sb.AppendFormat("{0}, {1}; ", cs.SizeType, cs.Width);
							}
							String str1 = sb.ToString();
							sb = new StringBuilder();
							foreach (int vs in this.VerticalMinSizes) {
								sb.AppendFormat("{0}; ", vs);
							}
							String str2 = sb.ToString();
							LogWriter.AddException(new Exception(String.Format("AdvancedTableLayoutPanel '{0}' caused error 'Count of columns({1}:{3}) not equal to count of VerticalMinSizes({2}:{4})'.", Name, this.ColumnStyles.Count, this.VerticalMinSizes.Count, str1, str2)));
						}
					}
				}
			} catch (Exception ex) {
				// Any failure during correction is logged as expected and swallowed so a resize
				// never throws out of OnResize.
				LogWriter.AddException(ex, EMessageType.Expected);
			} finally {
				if (needRestitution) {
					ResumeLayout();
					EndInit();
				}
			}
		}

		#endregion

		#region OnPaint

		protected override void OnPaintBackground(PaintEventArgs e) {
			base.OnPaintBackground(e);

			// During init painting is postponed; EndInit invalidates if a paint was skipped.
			if (_isInit) {
				_isDefferedPaint = true;
				return;
			} else {
				_isDefferedPaint = false;
			}

			e.Graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
			e.Graphics.CompositingQuality = CompositingQuality.HighSpeed;
			e.Graphics.InterpolationMode = InterpolationMode.NearestNeighbor;

			//draw Background of Main parent
			if (this._advancedImageRenderer.IsExistImage) {
				// In slow performance mode the skin image is replaced by a flat fill plus a black
				// outline.
				if (QualityManager.IsPerformanceSlow && this._advancedImageRenderer.IsAllowSimpleOptimization) {
					Color backColor = this._advancedImageRenderer.GetSimpleBackgroundColor(this.BackgroundColor);
					using (SolidBrush rectBrush = new SolidBrush(backColor)) {
						e.Graphics.FillRectangle(rectBrush, e.ClipRectangle);
					}
					e.Graphics.DrawRectangle(Pens.Black, 0, 0, this.Width - 1, this.Height - 1);
				} else {
					Image skinImage = this._advancedImageRenderer.GetFinalImage();
					if (skinImage != null) {
						lock (skinImage) {
							// Only the clip region is copied, at the same source and destination
							// coordinates, so the cached image must match the control size.
							e.Graphics.DrawImage(skinImage, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
						}
					}
				}
			} else {
				if (BackgroundBrush != null)
					e.Graphics.FillRectangle(BackgroundBrush, e.ClipRectangle);
			}
			#region Drawing Vertical Resizers
			if ((this.AllowResize & EAllowResize.Vertical) != 0) {
				int[] colWidths = this.GetColumnWidths();
				if (colWidths.Length > 1) {
					int lastWidth = 0;
					int halfWidth = this._vertResizer.StateSize.Width / 2;
					for (int i = 0; i < colWidths.Length - 1; i++) {
						int width = colWidths[i];
						lastWidth += width;

						// Each divider is centred on the column boundary, shifted left by half the
						// resizer width.
						Rectangle cbounds = new Rectangle(lastWidth - halfWidth, 0, this._vertResizer.StateSize.Width, this.Height);

						// The image is drawn when it exists and performance is not slow, or
						// whenever simple optimization is disabled, even with no image.
						if ((this._vertResizer.IsExistImage && !QualityManager.IsPerformanceSlow) || !this._vertResizer.IsAllowSimpleOptimization) {
							//paint vertResizer
							Image image = this._vertResizer.GetFinalImage();
							if (image != null) {
								lock (image) {
									e.Graphics.DrawImage(image, cbounds);
								}
							}
						} else {
							Color backColor = this._vertResizer.GetSimpleBackgroundColor(Color.LightGray);

							using (SolidBrush rectBrush = new SolidBrush(backColor)) {
								e.Graphics.FillRectangle(rectBrush, cbounds);
							}
							using (Pen borderPen = new Pen(ControlPaint.Dark(backColor))) {
								e.Graphics.DrawRectangle(borderPen, cbounds.Left, cbounds.Top, cbounds.Width - 1, cbounds.Height - 1);
							}
						}
					}
				}
			}
			#endregion
			#region Drawing Horizontal Resizers
			if ((this.AllowResize & EAllowResize.Horizontal) != 0) {
				int[] rowHeights = this.GetRowHeights();
				if (rowHeights.Length > 1) {
					int lastHeight = 0;
					this._halfHeight = this._horResizer.StateSize.Height / 2;
					for (int i = 0; i < rowHeights.Length - 1; i++) {
						int height = rowHeights[i];
						lastHeight += height;

						Rectangle cbounds = new Rectangle(0, lastHeight - this._halfHeight, this.Width, this._horResizer.StateSize.Height);

						if ((this._horResizer.IsExistImage && !QualityManager.IsPerformanceSlow) || !this._horResizer.IsAllowSimpleOptimization) {
							Image image = this._horResizer.GetFinalImage();
							if (image != null) {
								lock (image) {
									e.Graphics.DrawImage(image, cbounds);
								}
							}
						} else {
							// The horizontal divider fallback takes its colour from the vertical
							// resizer renderer.
							Color backColor = this._vertResizer.GetSimpleBackgroundColor(Color.LightGray);

							using (SolidBrush rectBrush = new SolidBrush(backColor)) {
								e.Graphics.FillRectangle(rectBrush, cbounds);
							}
							using (Pen borderPen = new Pen(ControlPaint.Dark(backColor))) {
								e.Graphics.DrawRectangle(borderPen, cbounds.Left, cbounds.Top, cbounds.Width - 1, cbounds.Height - 1);
							}
						}
					}
				}
			}
			#endregion
		}

		protected override void OnBackColorChanged(EventArgs e) {
			base.OnBackColorChanged(e);
			// Clearing disposes the cached brush; the getter recreates it from the new BackColor,
			// and never for a transparent colour.
			this.BackgroundBrush = null;
		}

		#endregion

		#region Mouse - OnMouseMove

		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);

			if (UIEnvironment.DesignMode || this.AllowResize == EAllowResize.None) {
				return;
			}

			// No active grip and no left button: only hover feedback, choosing the split cursor
			// for the divider under the pointer.
			if (this._gripedArea == GripedArea.Empty && (e.Button & MouseButtons.Left) == 0) {
				GripedArea ga = GetGripedArea();
				// == here compares references; it works because GetGripedArea returns the shared
				// Empty instance when nothing is hit.
				if (ga == GripedArea.Empty) {
					this.Cursor = Cursors.Default;
				} else {
					this.Cursor = (ga.ResizePlane & EAllowResize.Vertical) != 0 ? Cursors.VSplit : Cursors.HSplit;
				}

				return;
			}

			// Mouse moved with the left button released while a grip was held: apply the final
			// position once, then drop the grip.
			if ((e.Button & MouseButtons.Left) == 0) {
				//still need to check Bounds for resizers sizes
				UpdateResizePosition(e, true);

				//reset
				_gripedArea = GripedArea.Empty;
				return;
			}

			UpdateResizePosition(e, false);
		}

		/// <summary>
		/// Update resize Bounds of splitters(3D Panels). This function check new size of empty columns and rows and return array of current sizes of
		/// columns and rows. If new values out of range of Min sizes of columns and rows then we set custom values for them.
		/// </summary>
		/// <param name="e">Mouse Even Args</param>
		/// <param name="updateAnyway">If updateAnyway than we ignore _counterUpdateResize range. Use this option for update last resize values after MouseUp.</param>
		private void UpdateResizePosition(MouseEventArgs e, bool updateAnyway) {
			//I need to update sizes maximim each iterations on this value or per MouseUp
			if (!updateAnyway && _resizePerformanceIterator < _resizePerformanceRange) {
				_resizePerformanceIterator++;
				return;
			} else {
				_resizePerformanceIterator = 0;
			}

			bool needRestitution = false;

			#region Resizing of Vertical Area

			if ((this._gripedArea.ResizePlane & EAllowResize.Vertical) != 0) {
				int[] colWidths = this.GetColumnWidths();
				int index = this._gripedArea.Index;
				int nextIndex = index + 1;
				int curWidth = colWidths[index];
				int sumWidth = 0;
				for (int i = 0; i < index; i++) {
					sumWidth += colWidths[i];
				}
				int nextWidth = colWidths[index + 1];
				int curSelectedResizeCoord = sumWidth + curWidth;
				// Signed drag distance from the current divider. Example: columns 100 and 80,
				// divider at index 0 sits at x=100; a mouse at x=130 gives +30, so the first
				// column becomes 130 and the second 50.
				int newSelectedResizeCoord = e.X - curSelectedResizeCoord;

				// An early return here skips the event and the trailing ResumeLayout; it is placed
				// before any BeginInit, so no suspension is left open.
				if (newSelectedResizeCoord == 0) {
					//no changes
					return;
				}

				if (newSelectedResizeCoord < 0) {
					//moved left or top primary(curWidth) column to zero
					if (index <= this._verticalMinSizes.Count - 1) {
						int primaryMinSize = this._verticalMinSizes[index];
						if (curWidth + newSelectedResizeCoord < primaryMinSize) {
							//y + delta = primaryMinSize, so delta = primaryMinSize − y
							newSelectedResizeCoord = primaryMinSize - curWidth;
						}
					}
				} else {
					//moved right or bottom primary(curWidth) column forward
					if (nextIndex <= _verticalMinSizes.Count - 1) {
						int secondaryMinSize = this._verticalMinSizes[nextIndex];
						if (nextWidth - newSelectedResizeCoord < secondaryMinSize) {
							// y + delta = nextMinHeight, so delta = y - primaryMinSize
							newSelectedResizeCoord = nextWidth - secondaryMinSize;
						}
					}
				}

				if (newSelectedResizeCoord == 0) {
					//no changes
					return;
				}

				//fix the size
				BeginInit();
				SuspendLayout();
				needRestitution = true;

				int newPrimaryWidth = curWidth + newSelectedResizeCoord;
				// Both new sizes are floored at 1 px, so a drag can shrink a column to one pixel
				// but never to zero or a negative width.
				if (newPrimaryWidth < 1) {
					newPrimaryWidth = 1;
				}
				ColumnStyle cs = (ColumnStyle)ColumnStyles[index];
				// Percent styles are rewritten as a share of the whole control width. Example: 130
				// px in a 400 px panel becomes 32.5.
				if (cs.SizeType == SizeType.Percent) {
					cs.Width = ((float)newPrimaryWidth / (float)this.Width) * 100f;
				} else {
					cs.Width = newPrimaryWidth;
				}

				int newSecondaryWidth = nextWidth - newSelectedResizeCoord;
				if (newSecondaryWidth < 1) {
					newSecondaryWidth = 1;
				}
				ColumnStyle cs2 = (ColumnStyle)ColumnStyles[nextIndex];
				if (cs2.SizeType == SizeType.Percent) {
					cs2.Width = ((float)newSecondaryWidth / (float)this.Width) * 100f;
				} else {
					cs2.Width = newSecondaryWidth;
				}

				if (ColumnStyles.Count > 2) {
					for (int i = 0; i < ColumnStyles.Count; i++) {
						if (i == index || i == nextIndex) {
							continue;
						}

						// Reassigning each other column's own width looks like a no-op; it is kept
						// so that every style is touched in the same layout pass as the two
						// changed ones.
						ColumnStyles[i].Width = ColumnStyles[i].Width;
					}
				}
			}

			#endregion

			#region Resizing of Horizontal Area

			if ((this._gripedArea.ResizePlane & EAllowResize.Horizontal) != 0) {
				int[] rowHeights = this.GetRowHeights();
				int index = this._gripedArea.Index;
				int nextIndex = index + 1;
				int curHeight = rowHeights[index];
				int sumHeight = 0;
				for (int i = 0; i < index; i++) {
					sumHeight += rowHeights[i];
				}
				int nextHeight = rowHeights[index + 1];
				int curSelectedResizeCoord = sumHeight + curHeight;
				int newSelectedResizeCoord = e.Y - curSelectedResizeCoord;

				// Same drag arithmetic as the column branch, but rows run after columns so a
				// both-plane grip could adjust both within one layout suspension.
				if (newSelectedResizeCoord != 0) {
					if (newSelectedResizeCoord < 0) {
						//moved left or top primary(curHeight) row to zero
						if (index <= this._horizontalMinSizes.Count - 1) {
							int primaryMinSize = this._horizontalMinSizes[index];
							if (curHeight + newSelectedResizeCoord < primaryMinSize) {
								//y + delta = primaryMinSize, so delta = primaryMinSize − y
								newSelectedResizeCoord = primaryMinSize - curHeight;
							}
						}
					} else {
						//moved right or bottom primary(curHeight) row forward
						if (nextIndex <= _horizontalMinSizes.Count - 1) {
							int secondaryMinSize = this._horizontalMinSizes[nextIndex];
							if (nextHeight - newSelectedResizeCoord < secondaryMinSize) {
								// y + delta = nextMinHeight, so delta = y - primaryMinSize
								newSelectedResizeCoord = nextHeight - secondaryMinSize;
							}
						}
					}
					if (newSelectedResizeCoord != 0) {
						//fix the size
						if (!needRestitution) {
							BeginInit();
							SuspendLayout();
							needRestitution = true;
						}

						RowStyle rs = (RowStyle)RowStyles[index];
						// As in the column branch, both new heights are floored at 1 px.
						int newPrimaryHeight = curHeight + newSelectedResizeCoord;
						if (newPrimaryHeight < 1) {
							newPrimaryHeight = 1;
						}
						if (rs.SizeType == SizeType.Percent) {
							rs.Height = ((float)newPrimaryHeight / (float)this.Height) * 100f;
						} else {
							rs.Height = newPrimaryHeight;
						}

						RowStyle rs2 = (RowStyle)RowStyles[nextIndex];
						int newSecondaryHeight = nextHeight - newSelectedResizeCoord;
						if (newSecondaryHeight < 1) {
							newSecondaryHeight = 1;
						}
						if (rs2.SizeType == SizeType.Percent) {
							rs2.Height = ((float)newSecondaryHeight / (float)this.Height) * 100f;
						} else {
							rs2.Height = newSecondaryHeight;
						}

						if (RowStyles.Count > 2) {
							for (int i = 0; i < RowStyles.Count; i++) {
								if (i == index || i == nextIndex) {
									continue;
								}

								RowStyles[i].Height = RowStyles[i].Height;
							}
						}
					}
				}
			}
			#endregion

			//raise event
			this.OnResizersPositionChange();

			if (needRestitution) {
				ResumeLayout();
				EndInit();
			}
		}

		#endregion

		protected override void OnMouseLeave(EventArgs e) {
			base.OnMouseLeave(e);

			this._gripedArea = GripedArea.Empty;

			this.Cursor = Cursors.Default;
		}

		protected override void OnKeyDown(KeyEventArgs e) {
			base.OnKeyDown(e);
			if (e.KeyCode == Keys.X && System.Diagnostics.Debugger.IsAttached) {
				System.Diagnostics.Debugger.Break();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e) {
			base.OnMouseDown(e);

			if (this.AllowResize == EAllowResize.None) {
				return;
			}

			if ((e.Button & MouseButtons.Left) != 0) {
				// The grip is taken from the live mouse position, not from e.Location.
				_gripedArea = GetGripedArea();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e) {
			base.OnMouseUp(e);

			if (this.AllowResize != EAllowResize.None && (e.Button & MouseButtons.Left) != 0) {
				//still need to check Bounds for resizers sizes
				UpdateResizePosition(e, true);

				//release what the grip is
				_gripedArea = GripedArea.Empty;
				// Re-running mouse-move with the grip cleared refreshes the cursor for the current
				// pointer location.
				this.OnMouseMove(e);

				//raise event
				this.OnResizersPositionChanged();
			}
		}

		private SolidBrush BackgroundBrush {
			get {
				// Returns null for a transparent BackColor, so no background fill is drawn then.
				if (this._backgroundBrush == null && !this.BackColor.Equals(Color.Transparent)) {
					_backgroundBrush = new SolidBrush(this.BackColor);
				}

				return this._backgroundBrush;
			}
			set {
				if (value == null && _backgroundBrush != null) {
					_backgroundBrush.Dispose();
				}
				_backgroundBrush = value;
			}
		}

		#region Skin Properties

		/// <summary>
		/// Skin Control Type, uses by <see cref="AdvancedSkinManager"/>. This option sets its control type(for searching in database).
		/// </summary>
		[Category("Skin Properties"), DefaultValue(ESkinControlType.PanelPictureEx), Browsable(true)]
		public virtual ESkinControlType SkinControlType {
			get { return this._skinControlType; }
			set { this._skinControlType = value; }
		}

		/// <summary>
		/// Custom Skin Control Type, uses by SkinManager. This option sets its control type(for searching in database).
		/// By default this option is equals to SkinControlType.GetType().ToString(). Use it as entry point of
		/// image in custom database tables (if used AdvancedImageRenderer). Always give to custom tables(Database.AddTable) immutable names.
		/// This property uses when <see cref="AdvancedSkinManager.SkinMode"/> = Custom.
		/// </summary>
		[Category("Skin Properties"), DefaultValue("TableLayoutPanel"), Browsable(true)]
		public virtual string CustomSkinControlType {
			get { return this._customSkinControlType; }
			set { this._customSkinControlType = value; }
		}

		/// <summary>
		/// Apply skin for this object. <param name="skinControl">Object for applying used skin.</param>
		/// </summary>
		public virtual void ApplySkin(AdvancedSkinControl skinControl) {
			AdvancedSkinPictureEx skinable = skinControl as AdvancedSkinPictureEx;
			Size fs = this.Size;

			if (skinable != null) {
				this._advancedImageRenderer.BeginInit();

				// Skin values are applied between BeginInit and EndInit so the renderer redraws
				// once; a non-picture skin returns before any change.
				this._advancedImageRenderer.DefaultSkinImage = skinable.ImageRenderer.DefaultSkinImage;

				this._advancedImageRenderer.ControlName = skinable.ControlName;

				if (skinable.SimpleBackgroundColor != null) {
					this._advancedImageRenderer.SimpleBackgroundColor = skinable.SimpleBackgroundColor;
				}
				this._advancedImageRenderer.IsAllowSimpleOptimization = skinable.IsAllowSimpleOptimization;
				this._advancedImageRenderer.IsDirectDraw = skinable.IsDirectDraw;

				this._advancedImageRenderer.SetNotResizedItems(skinable.ImageRenderer);

				// A zero preferred width or height keeps the current dimension.
				if (skinable.PrefferedSize.Width != 0) {
					fs.Width = skinable.PrefferedSize.Width;
				}
				if (skinable.PrefferedSize.Height != 0) {
					fs.Height = skinable.PrefferedSize.Height;
				}
				if (skinable.BackgroundColor != null) {
					this.BackColor = skinable.BackgroundColor.Value;
				}
			} else {
				return;
			}

			AdvancedSkinTableLayoutPanel skinPicInitializer;
			if ((skinPicInitializer = skinControl as AdvancedSkinTableLayoutPanel) != null) {
				//allow horSplitterResizer to resize
				if (skinPicInitializer.VertResizer != null) {
					this._vertResizer.BeginInit();

					this._vertResizer.DefaultSkinImage = skinPicInitializer.VertResizer.DefaultSkinImage;

					this._vertResizer.SetNotResizedItems(skinPicInitializer.VertResizer);

					this._vertResizer.EndInit();
				}
				if (skinPicInitializer.HorResizer != null) {
					this._horResizer.BeginInit();

					this._horResizer.DefaultSkinImage = skinPicInitializer.HorResizer.DefaultSkinImage;

					this._horResizer.SetNotResizedItems(skinPicInitializer.HorResizer);

					this._horResizer.EndInit();
				}
			}

			this.Size = fs;
			this._advancedImageRenderer.EndInit();
			this._advancedImageRenderer.ForceRedraw();
		}

		/// <summary>
		/// This skin is uses by AdvancedSkinManager to check is this instance needed to apply the skin.
		/// </summary>
		[Category("Skin Properties"), DefaultValue(false), Browsable(true)]
		public virtual bool IsSkinAllowed {
			get { return this._isSkinAllowed; }
			set { this._isSkinAllowed = value; }
		}

		#endregion

		#region ISupportInitialize Members

		[Browsable(false)]
		public virtual bool IsInit {
			get {
				return _isInit;
			}
		}

		public virtual void BeginInit() {
			this._isInit = true;

			// The custom not-resized lists are cleared only on the first BeginInit, before
			// designer content is loaded.
			if (_isFirstInit) {
				_isFirstInit = false;

				this.NotResizedCustomHorizontalItems.Clear();
				this.NotResizedCustomVerticalItems.Clear();
			}
		}

		public virtual void EndInit() {
			this._isInit = false;

			if (this._isDefferedPaint) {
				Invalidate();
			}
		}

		#endregion

		#region Implement Nested Methods

		/// <summary>
		/// Gets object which represents area which is gripped by mouse. If nothing is gripped returns <see cref="GripedArea.Empty"/>
		/// </summary>
		/// <remarks>It is assumed that you want to know area only when <see cref="AllowResize"/> != <see cref="EAllowResize.None"/>. Another way default value(<see cref="GripedArea.Empty"/>)
		/// will be returned.</remarks>
		public GripedArea GetGripedArea() {
			return GetGripedArea(PointToClient(MousePosition));
		}

		/// <summary>
		/// Gets object which represents area in specified point inside user control e.g. mouse location. If nothing found returns <see cref="GripedArea.Empty"/>
		/// </summary>
		/// <remarks>It is assumed that you want to know area when <see cref="AllowResize"/> != <see cref="EAllowResize.None"/>. Another way default value(<see cref="GripedArea.Empty"/>)
		/// will be returned.</remarks>
		/// <param name="mouseLocation"> Point where to check gripped area. Default is <see cref="Control.MousePosition"/>.</param>
		public GripedArea GetGripedArea(Point mouseLocation) {
			GripedArea ga = GripedArea.Empty;

			// Requires at least two columns, since there is no divider between fewer.
			if ((this.AllowResize & EAllowResize.Vertical) != 0 && this.ColumnStyles.Count > 1) {
				int[] widths = this.GetColumnWidths();

				int cur = 0;
				Size stateSize = this.VertResizerSize;
				int halfWidth = stateSize.Width / 2;
				for (int i = 0; i < widths.Length - 1; i++) {
					int width = widths[i];
					cur += width;
					//check to see if this column is being grippee
					if (mouseLocation.X > cur - halfWidth && mouseLocation.X < cur + halfWidth) {
						ga = new GripedArea(EAllowResize.Vertical, i);
						break;
					}
				}
			}
			// Rows are tested after columns, so where a column and a row divider cross, the row
			// divider wins.
			if ((this.AllowResize & EAllowResize.Horizontal) != 0 && this.RowStyles.Count > 1) {
				int[] heights = this.GetRowHeights();

				int cur = 0;
				int halfHeight = this.HorResizerSize.Height / 2;
				for (int i = 0; i < heights.Length - 1; i++) {
					int height = heights[i];
					cur += height;
					//check to see if this column is being grippee
					if (mouseLocation.Y > cur - halfHeight && mouseLocation.Y < cur + halfHeight) {
						ga = new GripedArea(EAllowResize.Horizontal, i);
						break;
					}
				}
			}

			return ga;
		}

		#endregion

		/// <summary>
		/// Represents which resizers are allowed. Resizers for resizing control by mouse drag - gripping splitters.
		/// Splitters – strokes across free space of control. Non-splitters – excluding splitters, panels which can hold controls.
		/// Splitter – non-splitter index(1 splitter located between 1 and 2 non-splitters(cells)) between zero and check count of Rows  and count of Columns – 1(at the cells around splitters).
		/// </summary>
		[Serializable]
		[Flags]
		public enum EAllowResize {
			/// <summary>
			/// No splitters, you are not allowed to resize control with mouse; your control has static size. Splitters – not any, non-splitters - 1.
			/// </summary>
			None = 0x0,
			/// <summary>
			/// Horizontal splitters, you are allowed to resize control with mouse by vertical. Splitters - count of Rows - 1(based of RowCount), non-splitters - count of Rows.
			/// </summary>
			Horizontal = 0x1,
			/// <summary>
			/// Vertical splitters, you are allowed to resize control with mouse by horizontal. Splitters - count of Columns - 1(based of ColumnCount), non-splitters - count of Columns.
			/// </summary>
			Vertical = 0x2,
			/// <summary>
			/// Vertical and horizontal(two-dimensional) splitters, you are allowed to resize control with mouse both dimensions where you grip mouse cursor in the area
			/// between splitters(cross) or near one of splitters. Splitters and non-splitters are counted the same as for for <see cref="Horizontal"/> and <see cref="Vertical"/> unless they are singulars.
			/// </summary>
			Both = 0x3
		}

		private int _halfHeight;
	}
}
