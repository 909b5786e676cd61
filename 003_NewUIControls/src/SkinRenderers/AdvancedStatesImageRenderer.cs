/*
 * Renders a skinned control image for a button state by cutting that state's frame out of a
 * horizontal strip of frames and stretching it to a target size while keeping marked parts
 * unscaled. The image comes from the skin image or, when that is null, from the default skin
 * image. Its frame is resized through an ImageResizeGrid built from the chosen not-resized parts,
 * then offered to DrawStateImage subscribers for extra painting. Results are cached per state,
 * either in a private dictionary or in a shared GlobalCache entry keyed by control name and final
 * size. Changing either image or the final size clears that cache, as do edits to the user part
 * lists in design mode. Between BeginInit and EndInit, the clearing requested through ForceRedraw
 * waits until EndInit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;
using NewUIControls.SkinCommon;
using Wintellect.PowerCollections;

namespace NewUIControls.SkinRenderers {
    public class AdvancedStatesImageRenderer : IExtendedPicture, ISupportInitialize, ICacheable, IDisposable {
        /// <summary>
        /// Set through SkinImage; wherever an image is chosen it takes precedence over
        /// _defaultSkinImage, which is used only when this is null.
        /// </summary>
        protected Image _skinImage;
        protected Image _defaultSkinImage;
        private bool _hasSkinImage;
        private bool _hasDefaultSkinImage;

        /// <summary>
        /// The non-Default pair are the user-editable lists exposed publicly; the Default pair
        /// holds items taken from another renderer by SetNotResizedItems. NotResizedSource decides
        /// which pair wins when drawing.
        /// </summary>
        private readonly BindingList<NotResizedItem> _notResizedVerticalItems;
        private readonly BindingList<NotResizedItem> _notResizedHorizontalItems;
        private readonly BindingList<NotResizedItem> _notResizedDefaultVerticalItems;
        private readonly BindingList<NotResizedItem> _notResizedDefaultHorizontalItems;

        private ENotResizedSource _notResizedSource;

        /// <summary>
        /// Target size of each rendered state image; the FinalSize setter keeps both sides at least
        /// 1, and ControlKey embeds it.
        /// </summary>
        private Size _finalSize = new Size(1, 1);

        private bool _isInit;
        private bool _isDisposed;
        /// <summary>
        /// Frame count assumed by ResetDefaultFinalSize and StateSize; ContainedImagesCount can be
        /// overridden, but those two always divide by this value.
        /// </summary>
        public static readonly int StatesCount = 5;
        /// <summary>
        /// _localCache is this instance's own dictionary; _currentCache is whichever dictionary
        /// GetStateImage last selected, local or global, and is set to null when the global entry
        /// is released.
        /// </summary>
        private CacheImagesDictionary _localCache;
        private CacheImagesDictionary _currentCache;
        /// <summary>
        /// Set when ForceRedraw runs during initialization; EndInit then clears the cache.
        /// </summary>
        private bool _isCleanCachePostponed;
        /// <summary>
        /// When true, GetStateImage returns the unresized skin image for the Normal state and
        /// bypasses the cache.
        /// </summary>
        private bool _isDirectDraw = false;

        public AdvancedStatesImageRenderer() : this(true) {
        }

        private string _controlName = string.Empty;
        private bool _isUseGlobalCache = true;
        private bool _isDrawBackground = true;

        /// <summary>
        /// Guards cache selection in GetStateImage and its release in ClearGlobalCacheImpact.
        /// </summary>
        private readonly Object _lock = new Object();
        /// <summary>
        /// In design mode, edits to the user lists flag that axis for re-preparation and force a
        /// redraw; at run time those lists raise no events. The Default lists never raise events,
        /// so filling them through SetNotResizedItems triggers no redraw.
        /// </summary>
        public AdvancedStatesImageRenderer(bool bindToEvents) {
            _notResizedHorizontalItems = new BindingList<NotResizedItem>();
            _notResizedVerticalItems = new BindingList<NotResizedItem>();
            _notResizedDefaultHorizontalItems = new BindingList<NotResizedItem>();
            _notResizedDefaultVerticalItems = new BindingList<NotResizedItem>();
            if (UIEnvironment.DesignMode) {
                _notResizedHorizontalItems.ListChanged += NotResizedHorizontalItemsOnListChanged;
                _notResizedHorizontalItems.AddingNew += NotResizedHorizontalItemsOnAddingNew;
                _notResizedVerticalItems.ListChanged += NotResizedVerticalItemsOnListChanged;
                _notResizedVerticalItems.AddingNew += NotResizedVerticalItemsOnAddingNew;
            } else {
                _notResizedHorizontalItems.RaiseListChangedEvents = false;
                _notResizedVerticalItems.RaiseListChangedEvents = false;
            }
            _notResizedDefaultHorizontalItems.RaiseListChangedEvents = false;
            _notResizedDefaultVerticalItems.RaiseListChangedEvents = false;
        }

        /// <summary>
        /// The AddingNew and ListChanged handlers all mark their axis for re-preparation on the
        /// next draw and then force a redraw.
        /// </summary>
        void NotResizedVerticalItemsOnAddingNew(object sender, AddingNewEventArgs args) {
            IsNeedCheckVerticalParts = true;
            ForceRedraw();
        }

        void NotResizedVerticalItemsOnListChanged(object sender, ListChangedEventArgs args) {
            IsNeedCheckVerticalParts = true;
            ForceRedraw();
        }

        void NotResizedHorizontalItemsOnAddingNew(object sender, AddingNewEventArgs args) {
            IsNeedCheckHorizontalParts = true;
            ForceRedraw();
        }

        void NotResizedHorizontalItemsOnListChanged(object sender, ListChangedEventArgs args) {
            IsNeedCheckHorizontalParts = true;
            ForceRedraw();
        }

        /// <summary>
        /// Marks both axes so that the lists now chosen get their Start values recomputed on the
        /// next DrawSkinnedImage.
        /// </summary>
        public ENotResizedSource NotResizedSource {
            get {
                return _notResizedSource;
            }
            set {
                if (_notResizedSource == value) {
                    return;
                }

                _notResizedSource = value;

                IsNeedCheckHorizontalParts = true;
                IsNeedCheckVerticalParts = true;
            }
        }

        public bool IsDirectDraw {
            get {
                return _isDirectDraw;
            }
            set {
                _isDirectDraw = value;
            }
        }

        private bool _isNeedCheckHorizontalParts = true;

        /// <summary>
        /// DrawSkinnedImage clears this after preparing the horizontal parts, so frames drawn later
        /// reuse the computed Start values.
        /// </summary>
        public bool IsNeedCheckHorizontalParts {
            get {
                return _isNeedCheckHorizontalParts;
            }
            protected set {
                _isNeedCheckHorizontalParts = value;
            }
        }

        private bool _isNeedCheckVerticalParts = true;

        public bool IsNeedCheckVerticalParts {
            get {
                return _isNeedCheckVerticalParts;
            }
            set {
                _isNeedCheckVerticalParts = value;
            }
        }

        public bool IsUseGlobalCache {
            get {
                return _isUseGlobalCache;
            }
            set {
                _isUseGlobalCache = value;
            }
        }

        public bool HasAnySkinImage {
            get {
                return _hasSkinImage | _hasDefaultSkinImage;
            }
        }

        public bool HasSkinImage {
            get {
                return _hasSkinImage;
            }
        }

        public bool HasDefaultSkinImage {
            get {
                return _hasDefaultSkinImage;
            }
        }

        public virtual Int32 ContainedImagesCount {
            get {
                return StatesCount;
            }
        }

        /// <summary>
        /// Global caching needs a non-empty ControlName, the instance switch and the
        /// GlobalCache-wide switch all on; otherwise the local dictionary is used.
        /// </summary>
        private bool IsGlobalCached {
            get {
                return !String.IsNullOrEmpty(ControlName) && IsUseGlobalCache && GlobalCache.UseGlobalCacheForImages;
            }
        }

        public bool IsExistImage {
            get {
                return _skinImage != null || _defaultSkinImage != null;
            }
        }

        public bool IsDrawBackground {
            get {
                return _isDrawBackground;
            }
            set {
                _isDrawBackground = value;
            }
        }

        public string ControlName {
            get {
                return _controlName;
            }
            set {
                _controlName = value;
            }
        }

        /// <summary>
        /// Key of the shared cache entry: name Button at 100x30 gives "Button:100:30", so renderers
        /// with one control name share images only at equal final sizes.
        /// </summary>
        public string ControlKey {
            get {
                return String.Format("{0}:{1}:{2}", _controlName, _finalSize.Width, _finalSize.Height);
            }
        }

        public bool IsUseCache {
            get {
                return IsGlobalCached;
            }
        }


        /// <summary>
        /// Fills this renderer's Default lists from the other renderer's user lists; GetResult...
        /// then consult them according to NotResizedSource.
        /// </summary>
        internal virtual void SetNotResizedItems(IExtendedPicture sourceRenderer) {
            SetNotResizedHorizontalItems(sourceRenderer.NotResizedHorizontalItems);
            SetNotResizedVerticalItems(sourceRenderer.NotResizedVerticalItems);
        }

        internal virtual void SetNotResizedHorizontalItems(IEnumerable<NotResizedItem> items) {
            SetNotResizedItemsToList(_notResizedDefaultHorizontalItems, items);
        }

        internal virtual void SetNotResizedVerticalItems(IEnumerable<NotResizedItem> items) {
            SetNotResizedItemsToList(_notResizedDefaultVerticalItems, items);
        }

        /// <summary>
        /// Empties the target, then stores each item's Clone() result rather than the item itself.
        /// </summary>
        private static void SetNotResizedItemsToList(ICollection<NotResizedItem> list, IEnumerable<NotResizedItem> items) {
            list.Clear();
            foreach (var notResizedItem in items) {
                list.Add((NotResizedItem)notResizedItem.Clone());
            }
        }


        /// <summary>
        /// With PreferSkin, the Default list wins if it has any item, else the user list; with any
        /// other source, the user list wins if non-empty, else the Default list. Example:
        /// PreferSkin, Default empty, user list of 2 items returns the user list.
        /// </summary>
        public BindingList<NotResizedItem> GetResultNotResizedVerticalItems() {
            ENotResizedSource source = NotResizedSource;
            if (source == ENotResizedSource.PreferSkin) {
                if (_notResizedDefaultVerticalItems.Count > 0) {
                    return _notResizedDefaultVerticalItems;
                }
                return _notResizedVerticalItems;
            }

            if (_notResizedVerticalItems.Count > 0) {
                return _notResizedVerticalItems;
            }
            return _notResizedDefaultVerticalItems;
        }

        /// <summary>
        /// Same choice as the vertical version, applied to the horizontal lists.
        /// </summary>
        public BindingList<NotResizedItem> GetResultNotResizedHorizontalItems() {
            ENotResizedSource source = NotResizedSource;
            if (source == ENotResizedSource.PreferSkin) {
                if (_notResizedDefaultHorizontalItems.Count > 0) {
                    return _notResizedDefaultHorizontalItems;
                }
                return _notResizedHorizontalItems;
            }

            if (_notResizedHorizontalItems.Count > 0) {
                return _notResizedHorizontalItems;
            }
            return _notResizedDefaultHorizontalItems;
        }


        /// <summary>
        /// Total length of the chosen horizontal parts: lengths 4 and 6 give 10, and an empty list
        /// gives 0.
        /// </summary>
        public virtual Int32 GetNotResizedPartsHorSize() {
            Int32 end = 0;
            BindingList<NotResizedItem> horizontalParts = GetResultNotResizedHorizontalItems();
            if (horizontalParts != null) {
                for (Int32 i = 0; i < horizontalParts.Count; i++) {
                    NotResizedItem part = horizontalParts[i];
                    end += part.Length;
                }
            }
            return end;
        }

        public virtual Int32 GetNotResizedPartsVertSize() {
            Int32 end = 0;
            BindingList<NotResizedItem> verticalParts = GetResultNotResizedVerticalItems();
            if (verticalParts != null) {
                for (Int32 i = 0; i < verticalParts.Count; i++) {
                    NotResizedItem part = verticalParts[i];
                    end += part.Length;
                }
            }
            return end;
        }

        /// <summary>
        /// Override points that DrawSkinnedImage uses to get the lists it prepares and hands to the
        /// resize grid.
        /// </summary>
        protected virtual BindingList<NotResizedItem> GetHorizontalNotResizedParts() {
            return GetResultNotResizedHorizontalItems();
        }

        protected virtual BindingList<NotResizedItem> GetVerticalNotResizedParts() {
            return GetResultNotResizedVerticalItems();
        }


        /// <summary>
        /// Rewrites each anchored part's Start from its anchor and the source frame size, stored
        /// one-based. Example: size 40, End part of length 10 gives Start 31; a Middle part of
        /// length 10 gives (20 - 5) + 1 = 16. Custom parts keep their Start.
        /// </summary>
        private static void PrepareItems(IList<NotResizedItem> parts, Int32 currentSize) {
            for (Int32 i = 0; i < parts.Count; i++) {
                NotResizedItem part = parts[i];
                if (part.Part != ENotResizedPart.Custom) {
                    part.BeginInit();
                    Int32 newStart = 0;
                    switch (part.Part) {
                        case ENotResizedPart.Start:
                            newStart = 0;
                            break;
                        case ENotResizedPart.End:
                            newStart = currentSize - part.Length;
                            break;
                        case ENotResizedPart.Middle:
                            newStart = (Int32)(currentSize / 2f - part.Length / 2f);
                            break;
                    }
                    part.Start = newStart + 1;
                    part.EndInit();
                }
            }
        }

        /// <summary>
        /// Notifications are switched off while Start values are rewritten and the list is sorted
        /// by the items' own ordering, so the design-mode handlers don't mark the parts dirty again
        /// or force a redraw mid-draw. The previous setting is restored afterwards.
        /// </summary>
        private static void PrepareAndSortItems(BindingList<NotResizedItem> parts, Int32 currentSize) {
            Boolean isNotify = parts.RaiseListChangedEvents;
            parts.RaiseListChangedEvents = false;
            PrepareItems(parts, currentSize);
            Algorithms.SortInPlace(parts);
            parts.RaiseListChangedEvents = isNotify;
        }

        /// <summary>
        /// Builds one state's final image at _finalSize, either the frame resized through the part
        /// grid or a blank bitmap when IsDrawBackground is false, and then lets DrawStateImage
        /// subscribers paint on it.
        /// </summary>
        private Image DrawSkinnedImage(EButtonState buttonState) {
            Pair<Image, Rectangle> sourceImageProperties = GetSourceImageProperties(buttonState);
            Image source = sourceImageProperties.First;
            Rectangle actualSourceRect = sourceImageProperties.Second;
            if (source != null) {
                if (IsDrawBackground) {
                    BindingList<NotResizedItem> horizontalItems = GetHorizontalNotResizedParts();
                    BindingList<NotResizedItem> verticalItems = GetVerticalNotResizedParts();
                    // Parts are positioned against the frame size, not the whole strip. Each flag
                    // is cleared so states drawn later reuse the same Start values, which fits
                    // because every frame of the strip has the same size.
                    if (IsNeedCheckHorizontalParts) {
                        PrepareAndSortItems(horizontalItems, actualSourceRect.Width);
                        IsNeedCheckHorizontalParts = false;
                    }
                    if (IsNeedCheckVerticalParts) {
                        PrepareAndSortItems(verticalItems, actualSourceRect.Height);
                        IsNeedCheckVerticalParts = false;
                    }
                    var imageResizeGrid = new ImageResizeGrid(horizontalItems, verticalItems,
                        actualSourceRect.Size);
                    source = ExtendedPictureDrawer.ResizeImageModern(source, imageResizeGrid, _finalSize,
                        actualSourceRect.Location);
                } else {
                    // Without background the result is an empty bitmap of the final size in the
                    // source's pixel format, left for subscribers to paint.
                    source = new Bitmap(_finalSize.Width, _finalSize.Height, source.PixelFormat);
                }
                // A Graphics is created only when DrawStateImage has handlers; they get the whole
                // image as clip rectangle and the state being drawn.
                if (IfExistSubscriber(DrawStateImage)) {
                    using (Graphics g = Graphics.FromImage(source)) {
                        var statesPaintedEventArgs = new StatesPaintEventArgs(g, new Rectangle(Point.Empty, source.Size), buttonState);
                        OnDrawStateImage(statesPaintedEventArgs);
                    }
                }
                return source;
            }
            return null;
        }

        public Pair<Image, Rectangle> GetSourceImageProperties() {
            return GetSourceImageProperties(EButtonState.Normal);
        }

        /// <summary>
        /// When neither image is set, a new 32bpp ARGB bitmap of FinalSize is used. With states on,
        /// the strip is split into ContainedImagesCount equal frames: a 500-pixel strip gives
        /// 100-pixel frames, and frame index from starts at x = 100 * from. Integer division drops
        /// any remainder, so a 502-pixel strip still yields 100-pixel frames.
        /// </summary>
        public Pair<Image, Rectangle> GetSourceImageProperties(EButtonState buttonState) {
            Image image = GetResultSkinImage();
            if (image == null) {
                image = new Bitmap(FinalSize.Width, FinalSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            }
            Rectangle rectangle;
            Image source = image;
            if (IsSupportStates) {
                Int32 stateImageWidth = source.Width / ContainedImagesCount;
                Int32 stateImageHeight = source.Height;
                Int32 from = (Int32)buttonState;
                switch (buttonState) {
                    // Disabled is the fourth frame in the strip and Selected the fifth.
                    case EButtonState.Disabled:
                        from = (Int32)EButtonState.Disabled - 1;
                        break;
                    case EButtonState.Selected:
                        from = (Int32)EButtonState.Disabled;
                        break;
                }

                rectangle = new Rectangle(stateImageWidth * from, 0, stateImageWidth, stateImageHeight);
            } else {
                rectangle = new Rectangle(Point.Empty, source.Size);
            }
            return new Pair<Image, Rectangle>(source, rectangle);
        }

        /// <summary>
        /// Skin image if set, else the default image; null when neither is set.
        /// </summary>
        internal Image GetResultSkinImage() {
            Image image = _skinImage ?? _defaultSkinImage;
            return image;
        }


        private Image GetSourceImage(EButtonState buttonState) {
            Image image = _skinImage;
            if (_skinImage == null) {
                image = _defaultSkinImage ?? new Bitmap(FinalSize.Width, FinalSize.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            }

            Image resultImage;
            if (IsSupportStates) {
                Int32 stateImageWidth = image.Width / ContainedImagesCount;
                Int32 stateImageHeight = image.Height;

                var stateImage = new Bitmap(stateImageWidth, stateImageHeight, image.PixelFormat);
                using (var graphics = Graphics.FromImage(stateImage)) {
                    graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                    graphics.CompositingQuality = CompositingQuality.HighSpeed;
                    graphics.PixelOffsetMode = PixelOffsetMode.HighSpeed;
                    graphics.CompositingMode = CompositingMode.SourceCopy;
                    graphics.SmoothingMode = SmoothingMode.HighSpeed;
                    Int32 from = (Int32)buttonState;
                    switch (buttonState) {
                        case EButtonState.Disabled:
                            from = (Int32)EButtonState.Disabled - 1;
                            break;
                        case EButtonState.Selected:
                            from = (Int32)EButtonState.Disabled;
                            break;
                    }

                    var stateLocation = new Rectangle(stateImageWidth * from, 0, stateImageWidth, stateImageHeight);
                    var imageRect = new Rectangle(Point.Empty, new Size(stateImageWidth, stateImageHeight));
                    graphics.DrawImage(image, imageRect, stateLocation, GraphicsUnit.Pixel);
                }
                resultImage = stateImage;
            } else {
                resultImage = image;
            }
            return resultImage;
        }

        private Image GetSourceImage() {
            return GetSourceImage(EButtonState.Normal);
        }

        /// <summary>
        /// Sets FinalSize to one frame of the current image, so a 500x30 strip gives 100x30. With
        /// no image the size is empty, which the FinalSize setter turns into 1x1.
        /// </summary>
        public virtual void ResetDefaultFinalSize() {
            Size newSize = Size.Empty;
            if (_skinImage != null) {
                newSize = new Size(_skinImage.Width / StatesCount, _skinImage.Height);
            } 
            else if (_defaultSkinImage != null) {
                newSize = new Size(_defaultSkinImage.Width / StatesCount, _defaultSkinImage.Height);
            }
            FinalSize = newSize;
        }

        /// <summary>
        /// Returns the cached image for a state, drawing it on first use. The dictionary is chosen
        /// once and kept in _currentCache until it is released or reports Disposed. It is the local
        /// dictionary, or else the GlobalCache entry under ControlKey; a new entry is created and
        /// registered with this renderer when the entry is absent or disposed, and otherwise it is
        /// obtained through IncrementCache. Local-cache images are disposed by ClearCache.
        /// </summary>
        private Image GetStateImage(EButtonState state) {
            lock (_lock) {
                // Direct draw returns the raw skin image for Normal, not cut to a frame or
                // resized.
                if (IsDirectDraw && state == EButtonState.Normal) {
                    return GetResultSkinImage();
                }
                if (_currentCache == null || _currentCache.Disposed) {
                    if (!IsGlobalCached) {
                        if (_localCache == null) {
                            _localCache = new CacheImagesDictionary(ContainedImagesCount);
                        }
                        _currentCache = _localCache;
                    } else {
                        string key = ControlKey;
                        if (!GlobalCache.ContainsKey(key) || ((CacheImagesDictionary)(object)GlobalCache.GetCache(key)).Disposed) {
                            _currentCache = new CacheImagesDictionary(ContainedImagesCount);
                            GlobalCache.AddCacheValue(key, _currentCache, this);
                        } else {
                            _currentCache = (CacheImagesDictionary)(object)GlobalCache.IncrementCache(key, this);
                        }
                    }
                }
                CheckStateImage(_currentCache, state);
                return _currentCache[state];
            }
        }

        /// <summary>
        /// Draws a missing state. For a present one, reading Size on a disposed GDI+ image throws,
        /// so the catch redraws that state and replaces the entry. The lock on the image itself
        /// serializes this check with other code locking the same image.
        /// </summary>
        private void CheckStateImage(CacheImagesDictionary dictionary, EButtonState state) {
            if (!dictionary.ContainsKey(state)) {
                dictionary.Add(state, DrawSkinnedImage(state));
            } else {
                try {
                    Size existSize;
                    //SAFETY SYNC: lock image itself too
                    lock (dictionary[state]) {
                        existSize = dictionary[state].Size;
                        existSize.Height += 1;
                    }
                } catch (Exception) {
                    dictionary[state] = DrawSkinnedImage(state);
                }
            }
        }

        /// <summary>
        /// When overridden to false, GetSourceImageProperties and StateSize treat the whole image
        /// as a single frame instead of a strip.
        /// </summary>
        public virtual bool IsSupportStates {
            get {
                return true;
            }
        }

        /// <summary>
        /// Если изменен исходный рисунок, то очищается кэш
        /// </summary>
        public Image SkinImage {
            get {
                return _skinImage;
            }
            // Unlike DefaultSkinImage, this clears the cache at once, even during initialization,
            // and raises no RaisedForceRedraw.
            set {
                _skinImage = value;
                _hasSkinImage = _skinImage != null;
                IsNeedCheckVerticalParts = true;
                IsNeedCheckHorizontalParts = true;
                ClearCache();
            }
        }

        public virtual Image GetFinalImage(EButtonState state) {
            return GetStateImage(state);
        }

        public virtual Image GetFinalImage() {
            return GetFinalImage(EButtonState.Normal);
        }

        /// <summary>
        /// Size of one frame: a 500x30 strip gives 100x30. It is the whole image when states are
        /// off, and empty when there is no image. It divides by StatesCount, not
        /// ContainedImagesCount.
        /// </summary>
        public Size StateSize {
            get {
                Image imageForSize = GetResultSkinImage();
                if (imageForSize == null) {
                    return Size.Empty;
                }
                if (IsSupportStates) {
                    return new Size(imageForSize.Width / StatesCount, imageForSize.Height);
                }
                return imageForSize.Size;
            }
        }

        /// <summary>
        /// During initialization this only records that the cache must be cleared; otherwise it
        /// clears the cache and raises RaisedForceRedraw.
        /// </summary>
        public void ForceRedraw() {
            if (IsInit) {
                _isCleanCachePostponed = true;
            } else {
                ClearCache();
                OnRaisedForceRedraw();

            }
        }

        public BindingList<NotResizedItem> NotResizedVerticalItems {
            get {
                return _notResizedVerticalItems;
            }
        }

        public BindingList<NotResizedItem> NotResizedHorizontalItems {
            get {
                return _notResizedHorizontalItems;
            }
        }

        protected internal BindingList<NotResizedItem> NotResizedDefaultVerticalItems {
            get {
                return _notResizedDefaultVerticalItems;
            }
        }

        protected internal BindingList<NotResizedItem> NotResizedDefaultHorizontalItems {
            get {
                return _notResizedDefaultHorizontalItems;
            }
        }


        /// <summary>
        /// Ratio of final size to frame size on each axis, with a zero frame side counted as 1.
        /// Example: final 200x30 over a 100x30 frame gives (2, 1).
        /// </summary>
        public PointF StretchScale {
            get {
                Size state = StateSize;
                Size final = FinalSize;
                return new PointF(final.Width / (float)(state.Width != 0 ? state.Width : 1),
                    final.Height / (float)(state.Height != 0 ? state.Height : 1));
            }
        }

        public Size FinalSize {
            get {
                return _finalSize;
            }
            // The cache is cleared before the new size is stored because ClearGlobalCacheImpact
            // unsubscribes under ControlKey, which still holds the old size. Non-positive sides
            // are then raised to 1, so 0x20 becomes 1x20.
            set {
                if (_finalSize == value) {
                    return;
                }
                ClearCache();
                _finalSize = value;

                if (_finalSize.Width <= 0) {
                    _finalSize.Width = 1;
                }
                if (_finalSize.Height <= 0) {
                    _finalSize.Height = 1;
                }
            }
        }

        /// <summary>
        /// Global mode releases this renderer's claim on the shared entry and drops _currentCache.
        /// Local mode disposes every cached image and empties the dictionary; _currentCache still
        /// points to it, so the next request redraws into it.
        /// </summary>
        private void ClearCache() {
            _isCleanCachePostponed = false;
            if (IsGlobalCached) {
                ClearGlobalCacheImpact();
            } else {
                if (_localCache != null && _localCache.Count > 0) {
                    foreach (Image cache in _localCache.Values) {
                        cache.Dispose();
                    }
                    _localCache.Clear();
                }
            }
        }

        private void ClearGlobalCacheImpact() {
            lock (_lock) {
                GlobalCache.ItemUnsubscribe(ControlKey, this);
                _currentCache = null;
            }
        }

        public Image DefaultSkinImage {
            get {
                return _defaultSkinImage;
            }
            // Goes through ForceRedraw, so the cache clear waits during initialization and
            // otherwise RaisedForceRedraw fires.
            set {
                _defaultSkinImage = value;
                _hasDefaultSkinImage = _defaultSkinImage != null;
                IsNeedCheckVerticalParts = true;
                IsNeedCheckHorizontalParts = true;
                ForceRedraw();
            }
        }

        public event EventHandler<StatesPaintEventArgs> DrawStateImage;
        protected virtual void OnDrawStateImage(StatesPaintEventArgs e) {
            EventHandler<StatesPaintEventArgs> handler = DrawStateImage;
            if (handler != null) handler(this, e);
        }

        public event EventHandler RaisedForceRedraw;
        protected virtual void OnRaisedForceRedraw() {
            EventHandler handler = RaisedForceRedraw;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        private static bool IfExistSubscriber(MulticastDelegate handler) {
            return handler != null;
        }

        /// <summary>
        /// Between BeginInit and EndInit, ForceRedraw only sets the postponed flag.
        /// </summary>
        public void BeginInit() {
            _isInit = true;
        }

        /// <summary>
        /// Performs any postponed cache clear; it does not raise RaisedForceRedraw.
        /// </summary>
        public void EndInit() {
            _isInit = false;
            if (_isCleanCachePostponed) {
                ClearCache();
            }
        }

        public bool IsInit {
            get {
                return _isInit;
            }
        }

        /// <summary>
        /// Notifications are turned off before each list is cleared so the design-mode handlers
        /// don't call ForceRedraw during disposal. The renderer then releases its global cache
        /// claim under the current ControlKey.
        /// </summary>
        public void Dispose() {
            if (!_isDisposed) {
                _isDisposed = true;
                _notResizedHorizontalItems.RaiseListChangedEvents = false;
                _notResizedHorizontalItems.Clear();
                _notResizedVerticalItems.RaiseListChangedEvents = false;
                _notResizedVerticalItems.Clear();
                _notResizedDefaultHorizontalItems.RaiseListChangedEvents = false;
                _notResizedDefaultHorizontalItems.Clear();
                _notResizedDefaultVerticalItems.RaiseListChangedEvents = false;
                _notResizedDefaultVerticalItems.Clear();

                ClearGlobalCacheImpact();
            }
        }

        public bool IsDisposed {
            get {
                return _isDisposed;
            }
        }
    }
}
