/*
 * Paints one list item in the default style: background, optional grid, check box, tree elements,
 * row number, images, shadowed text and drag or focus outlines. DrawDefaultItem drives the work.
 * DrawDefaultItemBackground fills and borders the item and reports the state colours through out
 * parameters, and the border colour then decides whether the grid is drawn and how the drag
 * outline looks. Horizontal space is used up in a fixed order: the padding is widened for check
 * boxes and tree elements, then a working rectangle shrinks as the anchored image, row number,
 * image and second image each take a slice, and the text gets what is left. Values set on the item
 * override the control-wide ones through ?? chains, and failures while drawing shadows, images or
 * text are logged instead of thrown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NewHelpers;
using NewHelpers.Logging;
using NewUIControls.Helpers;
using NewUIControls.SkinRenderers;
using Padding = System.Windows.Forms.Padding;

namespace NewUIControls
{
    public partial class AdvancedListBox : AdvancedPanel
    {
        #region Methods

        /// <summary>
        /// Рисует обычный элемент, перед применением пользовательских настроек
        /// </summary>
        protected virtual void DrawDefaultItem(AdvancedListItemPaintEventArgs e)
        {
            // Quality is set for the background and helper drawing here, and
            // SetItemGraphicsQuality is applied again after the check box and tree elements,
            // before the anchored image, row number, images and text are drawn.
            QualityManager.PrepareGraphics(e.Graphics, EQualityType.ForTextDrawing);
            //--------------------------------------------------
            Color startColor;
            Color endColor;
            Color? borderColor;
            // The background helper both paints the item and reports the colours it chose; only
            // borderColor is used after it returns.
            DrawDefaultItemBackground(e, out startColor, out endColor, out borderColor);
            // The grid is drawn only when the chosen state has no border colour or a white one, so
            // an item with a coloured state border gets no grid lines over it.
            if(borderColor == null || borderColor == Color.White)
            {
                DrawGrid(e);
            }
            //--------------------------------------------------
            Padding itemPadding = e.Item.Padding ?? ItemPadding;
            // Check boxes are handled before tree elements, so tree elements are placed inside the
            // space already reserved for the check box.
            itemPadding = DrawDefaultItemCheckBoxes(e, itemPadding);
            itemPadding = DrawDefaultItemTreeElements(e, itemPadding);
            SetItemGraphicsQuality(e.Graphics);
            //--------------------------------------------------
            string text = e.Item.Text;
            // Font and colour start from the item or control defaults and are then replaced by the
            // state-specific values below.
            Font font = e.Item.Font ?? Font;
            Color foreColor = e.Item.ForeColor ?? ForeColor;
            TextShadowProvider shadower = GetCurrentShadowProvider(e.ItemState);
            // Normal is compared with ==, so it matches only the exact Normal value. The other
            // states are tested as flags in a fixed order, Pressed, then Highlighted, then
            // Selected, and the first match wins: Pressed|Selected gets the pressed colour. A
            // state font is used only when the item or the control sets one; otherwise the base
            // font stays.
            if(e.ItemState == EListItemState.Normal)
            {
                foreColor = e.Item.ForeColor ?? ForeColor;
            } else if((e.ItemState & EListItemState.Pressed) != 0)
            {
                // The item's state colour wins over the control-wide one, the same as in the
                // Highlighted and Selected branches.
                foreColor = e.Item.PressedColor ?? PressedColor;
                if(e.Item.PressedFont != null)
                {
                    font = e.Item.PressedFont;
                } else if(PressedFont != null)
                {
                    font = PressedFont;
                }
            } else if((e.ItemState & EListItemState.Highlighted) != 0)
            {
                foreColor = e.Item.HighlightedColor ?? HighlightedColor;
                if(e.Item.HighlightedFont != null)
                {
                    font = e.Item.HighlightedFont;
                } else if(HighlightedFont != null)
                {
                    font = HighlightedFont;
                }
            } else if((e.ItemState & EListItemState.Selected) != 0)
            {
                foreColor = e.Item.SelectedColor ?? SelectedColor;
                if(e.Item.SelectedFont != null)
                {
                    font = e.Item.SelectedFont;
                } else if(SelectedFont != null)
                {
                    font = SelectedFont;
                }
            }

            // A disabled control overrides whatever colour the state chose. When neither the item
            // nor the control sets a disabled colour, the colour already chosen is grayed.
            if(!Enabled)
            {
                foreColor = e.Item.DisabledColor ?? DisabledColor ?? foreColor.GetGrayedColor();
                if(e.Item.DisabledFont != null)
                {
                    font = e.Item.DisabledFont;
                } else if(DisabledFont != null)
                {
                    font = DisabledFont;
                }
            }
            // The working rectangle is the client area minus the padding, with one more pixel off
            // the height. Example: client (0,0,200,20) with padding 4 on all sides gives
            // (4,4,192,11).
            Rectangle itemBounds = new Rectangle(
                    e.ClientRectangle.Left + itemPadding.Left,
                    e.ClientRectangle.Top + itemPadding.Top,
                    e.ClientRectangle.Width - itemPadding.Horizontal,
                    e.ClientRectangle.Height - itemPadding.Vertical - 1);
            // A dragged item gets an outline inset by one pixel. When IsPerformanceFast is false,
            // a plain rectangle is drawn with a darkened border colour; otherwise a rounded path
            // of radius 5 is drawn with a 2 pixel pen. Nothing is drawn when the background helper
            // gave no border colour.
            if((e.ItemState & EListItemState.Dragged) != 0)
            {
                Rectangle rc = e.ClientRectangle;
                rc.Inflate(-1, -1);
                if(!QualityManager.IsPerformanceFast)
                {
                    if (borderColor != null)
                    {
                        using (Pen darkPen = new Pen(ControlPaint.Dark(borderColor.Value)))
                        {
                            e.Graphics.DrawRectangle(darkPen, rc);
                        }
                    }
                }
                else
                {
                    System.Drawing.Drawing2D.GraphicsPath path = RoundedRectangle.Create(rc, 5);
                    if (borderColor != null)
                    {
                        using (Pen darkPen = new Pen(borderColor.Value, 2))
                        {
                            e.Graphics.DrawPath(darkPen, path);
                        }
                    }
                }
            }
            // Рисуем Anchored
            if((e.ItemState & EListItemState.Anchored) != 0 && AnchoredImage != null)
            {
                // GetZoomedSize gets a square whose side is the height of the working rectangle.
                // The result is placed flush with the right edge and centred vertically.
                Size imageSize = GetZoomedSize(AnchoredImage.Size,
                                                 new Size(itemBounds.Height, itemBounds.Height));
                e.Graphics.DrawImage(AnchoredImage,
                    new Rectangle(
                        new Point(
                            itemBounds.Right - imageSize.Width,
                            itemBounds.Top + ((itemBounds.Height - imageSize.Height) / 2)
                            ),
                        imageSize),
                    0,
                    0,
                    AnchoredImage.Width,
                    AnchoredImage.Height,
                    GraphicsUnit.Pixel,
                    GetNeededImageAttributes());

                // Removing the anchored image's width keeps the images and text placed later from
                // overlapping it.
                itemBounds.Width -= imageSize.Width;
            }

            // Рисуем порядковый номер
            if(ShowRowsNumbers && (e.ItemState & EListItemState.Dragged) == 0 && e.Item.IsShowRowNumber)
            {
                // The row number is centred horizontally and follows the item's vertical
                // alignment.
                StringFormat sf = new StringFormat(StringFormat.GenericDefault) { LineAlignment = e.Item.VerticalAlignment ?? ItemsVerticalAlignment, Alignment = StringAlignment.Center };
                Rectangle textBounds;
                using (Font rowFont = new Font(font, FontStyle.Bold))
                {
                    SizeF textSize;
                    try
                    {
                        // The column width is measured from the total item count, not from this
                        // row's own number, so every row reserves the same width. If measuring
                        // throws, a width of 20 is used.
                        textSize = e.Graphics.MeasureString(String.Format(_rowsFormat, AllItemsCount), rowFont);
                    }
                    catch (Exception exc)
                    {
                        LogWriter.AddException(exc);
                        textSize = new SizeF {Width = 20};
                    }
                    // Row numbers are one-based. ShowRowsNumbersAsRelative picks RelativeIndex
                    // over TreeIndex, and an index of 0 prints as 1.
                    string printedString = String.Format(
                        _rowsFormat,
                        ((ShowRowsNumbersAsRelative
                              ? e.Item.RelativeIndex
                              : e.Item.TreeIndex) + 1));
                    // The column starts at itemPadding.Left and Top in the item's own coordinates
                    // and is two pixels wider than the measured text. Its height is the full
                    // padded height, without the extra pixel removed from itemBounds.
                    textBounds = new Rectangle(itemPadding.Left, itemPadding.Top, (int) textSize.Width + 2,
                        e.ClientRectangle.Height - itemPadding.Vertical);
                    try
                    {
                        // The item's IsUseShadow wins when set. Otherwise a shadow is drawn only
                        // when a shadow provider exists for the current state, has UseShadow set,
                        // and the control is enabled.
                        if (e.Item.IsUseShadow ?? (shadower != null && shadower.UseShadow && Enabled))
                        {
                            shadower.DrawShadow(e.Graphics, printedString, rowFont, textBounds, sf);
                        }
                    }
                    catch (Exception exception)
                    {
                        LogWriter.AddException(exception,
                                               string.Format(
                                                   "Drawing shadow for Row number with fontName:{0}", font),
                                               EMessageType.Error);
                    }
                    // The row number uses the state colour chosen above and a bold copy of the
                    // state font.
                    using (SolidBrush foreBrush = new SolidBrush(foreColor))
                    {
                        try
                        {
                            e.Graphics.DrawString(printedString, rowFont, foreBrush, textBounds, sf);
                        }
                        catch (Exception exception)
                        {
                            LogWriter.AddException(exception,
                                                   string.Format(
                                                       "Drawing Row number with fontName:{0}", font),
                                                   EMessageType.Error);
                        }
                    }
                }
                // After the row number is drawn, both the padding and the working rectangle move
                // right by the column width so that the image and text start after it.
                itemPadding.Left += textBounds.Width;
                itemBounds.Width -= textBounds.Width;
                itemBounds.X += textBounds.Width;
            }

            // Рисуем картинку рядом с текстом
            if (e.Item.Image != null)
            {
                // The image box width comes from the item, then the control, and otherwise equals
                // the row height, which makes the box square.
                var imageWidth = e.Item.ImageWidth ?? ItemImageWidth ?? itemBounds.Height;
                Size coverSize = new Size(imageWidth, itemBounds.Height);
                Size imageSize = GetZoomedSize(e.Item.Image.Size, coverSize);
                Rectangle imageBounds;
                // Left aligned: the image is centred in its box plus one pixel, and the box and a
                // 2 pixel gap are cut from the left. Example: height 20 with a 16x16 zoomed image
                // puts it at Left+3, and the rectangle moves right and narrows by 22.
                if (e.Item.ImageLeftAligned ?? ImageLeftAligned)
                {
                    imageBounds = new Rectangle(
                        new Point(
                            itemBounds.Left + (coverSize.Width - imageSize.Width) / 2 + 1,
                            itemBounds.Top + ((coverSize.Height - imageSize.Height) / 2)
                            ),
                        imageSize);
                    itemBounds.Width -= coverSize.Width + 2;
                    itemBounds.X += coverSize.Width + 2;
                }
                else
                {
                    // Right aligned: the box sits flush with the current right edge and only the
                    // width shrinks, so the text keeps its left edge.
                    imageBounds = new Rectangle(
                        new Point(
                            itemBounds.Right - imageSize.Width - (coverSize.Width - imageSize.Width) / 2,
                            itemBounds.Top + ((coverSize.Height - imageSize.Height) / 2)
                            ),
                        imageSize);
                    itemBounds.Width -= coverSize.Width + 2;
                }
                try
                {
                    e.Graphics.DrawImage(e.Item.Image,
                        imageBounds,
                        0,
                        0,
                        e.Item.Image.Width,
                        e.Item.Image.Height, 
                        GraphicsUnit.Pixel,
                        GetNeededImageAttributes());
                }
                catch (Exception exception)
                {
                    LogWriter.AddException(exception,
                                            string.Format(
                                                "Drawing Image for item:{0}", e.Item),
                                            EMessageType.Error);
                }
            }
            // Рисуем иконку состояния
            if ((e.Item.AllowSecondImage ?? ItemAllowSecondImage) && e.Item.SecondImage != null)
            {
                // The second image box is sized the same way as the first, falling back to a
                // square as tall as the row.
                var imageWidth = e.Item.SecondImageWidth ?? ItemSecondImageWidth ?? itemBounds.Height;
                Size coverSize = new Size(imageWidth, itemBounds.Height);
                Size imageSize = GetZoomedSize(e.Item.SecondImage.Size, coverSize);
                Rectangle imageBounds;
                if (e.Item.ImageLeftAligned ?? ImageLeftAligned)
                {
                    imageBounds = new Rectangle(
                        new Point(
                            itemBounds.Left + (coverSize.Width - imageSize.Width) / 2 + 1,
                            itemBounds.Top + ((coverSize.Height - imageSize.Height) / 2)
                            ),
                        imageSize);
                    itemBounds.Width -= coverSize.Width + 2;
                    itemBounds.X += coverSize.Width + 2;
                }
                else
                {
                    imageBounds = new Rectangle(
                        new Point(
                            itemBounds.Right - imageSize.Width - (coverSize.Width - imageSize.Width) / 2,
                            itemBounds.Top + ((coverSize.Height - imageSize.Height) / 2)
                            ),
                        imageSize);
                    itemBounds.Width -= coverSize.Width + 2;
                }
                try
                {
                    e.Graphics.DrawImage(e.Item.SecondImage,
                            imageBounds,
                            0,
                            0,
                            e.Item.SecondImage.Width,
                            e.Item.SecondImage.Height,
                            GraphicsUnit.Pixel,
                            GetNeededImageAttributes());
                }
                catch (Exception exception)
                {
                    LogWriter.AddException(exception,
                                           string.Format(
                                               "Drawing Second Image for item:{0}", e.Item),
                                           EMessageType.Error);
                }
            }
            // Если строка редактируется, текст не должен быть отрисован
            if ((e.ItemState & EListItemState.Edited) != 0)
            {
                return;
            }

            //--------------------------------------------------

            itemBounds.X += 1;
            // One pixel of space is kept between the images and the start of the text.
            itemBounds.Width -= 1;
            // Text padding is applied after all reserved slices, so it only insets the text area
            // itself.
            Padding textPadding = e.Item.TextPadding ?? ItemTextPadding;
            itemBounds.Offset(textPadding.Left, textPadding.Top);
            itemBounds.Width -= textPadding.Horizontal;
            itemBounds.Height -= textPadding.Vertical;
            var sf2 = new StringFormat(StringFormat.GenericDefault);
            // When a clipping rectangle is supplied, the text area is cut to it.
            // Rectangle.Intersect leaves an empty rectangle when the two do not overlap.
            if(e.TextClippingRectangle != null)
            {
                itemBounds.Intersect((Rectangle) e.TextClippingRectangle);
            }
            // Each format setting takes the item's value when present and the control-wide default
            // otherwise.
            sf2.LineAlignment = e.Item.VerticalAlignment ?? ItemsVerticalAlignment;
            sf2.Alignment = e.Item.HorizontalAlignment ?? ItemsHorizontalAlignment;
            sf2.Trimming = e.Item.TextTrimming ?? ItemTextTrimming;
            if(e.Item.TextNoWrap ?? ItemTextNoWrap)
            {
                sf2.FormatFlags |= StringFormatFlags.NoWrap;
            }
            // An item RightToLeft set to false forces left-to-right even when the control is
            // right-to-left.
            if(e.Item.RightToLeft != null)
            {
                if(e.Item.RightToLeft.Value)
                {
                    sf2.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                }
            } else if(IsRightToLeft != RightToLeft.No)
            {
                // With the control set to Inherit, the direction falls back to
                // LanguageOptions.IsRightToLeft. Yes always sets right-to-left, and No never does.
                if(IsRightToLeft == RightToLeft.Yes || LanguageOptions.IsRightToLeft)
                {
                    sf2.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                }
            }
            try
            {
                // An item can set IsUseShadow to true while no shadow provider exists, so the
                // provider is checked again before use.
                if((e.Item.IsUseShadow ?? (shadower != null && shadower.UseShadow && Enabled)) && shadower != null)
                {
                    shadower.DrawShadow(e.Graphics, text, font, itemBounds, sf2);
                }
            }
            catch (Exception exception)
            {
                LogWriter.AddException(exception, string.Format("Drawing shadow for text {0} with fontName:{1}", text, font), EMessageType.Error);
            }
           
            // If drawing the text throws, the localized error message is drawn in red with the
            // default system font inside the same bounds.
            using (SolidBrush foreBrush = new SolidBrush(foreColor))
            {
                try
                {
                    e.Graphics.DrawString(text, font, foreBrush, itemBounds, sf2);
                }
                catch (Exception exception)
                {
                    LogWriter.AddException(exception, string.Format("Drawing text {0} with fontName:{1}", text, font), EMessageType.Error);
                    e.Graphics.DrawString(LanguageOptions.ListBoxMessages.ErrorDrawingItemName, SystemFonts.DefaultFont,
                                          Brushes.Red, itemBounds, sf2);
                }
            }
        }

        /// <summary>
        /// Fills the item background and draws its border and focus rectangle, then returns the
        /// start, end and border colours it chose, which DrawDefaultItem uses for grid and drag
        /// decisions.
        /// </summary>
        private void DrawDefaultItemBackground(AdvancedListItemPaintEventArgs e, out Color startColor, out Color endColor, out Color? borderColor)
        {
            // Рисуем подложку под всем элементом списка
            if(!IsTransparentItems)
            {
                // The opaque underlay covers the whole item. The state fill below is drawn over
                // it, so any transparency in the state colours shows this colour rather than the
                // control behind.
                using(var bgBrush = new SolidBrush(ItemsBackgroundColor))
                {
                    e.Graphics.FillRectangle(bgBrush, e.ClientRectangle);
                }
            }
            // The block always resets done to false, so the fill, border and focus part guarded by
            // !done below always runs.
            bool done = true;
            {
                done = false;
            }
            // Defaults for a state that matches no branch: the item's normal colours or the plain
            // background colour, and no border.
            startColor = e.Item.NormalStartColor ?? ItemsBackgroundColor;
            endColor = e.Item.NormalEndColor ?? ItemsBackgroundColor;
            borderColor = null;
            // The branches are checked in priority order: Edited, Dragged, exact Normal or Active
            // with both control-wide normal colours set, Pressed, Highlighted, Selected. Only the
            // first match is used.
            if((e.ItemState & EListItemState.Edited) != 0)
            {
                startColor = e.Item.EditStartColor ?? EditStartColor;
                endColor = e.Item.EditEndColor ?? EditEndColor;
                borderColor = e.Item.SelectedBorderColor ?? SelectedBorderColor;
            } else if((e.ItemState & EListItemState.Dragged) != 0)
            {
                startColor = e.Item.PressedStartColor ?? PressedStartColor;
                endColor = e.Item.PressedEndColor ?? PressedEndColor;
                borderColor = e.Item.PressedBorderColor ?? PressedBorderColor;
            } 
            else if((e.ItemState == EListItemState.Normal || e.ItemState == EListItemState.Active) && NormalStartColor != null && NormalEndColor != null)
            {
                startColor = e.Item.NormalStartColor ?? NormalStartColor.Value;
                endColor = e.Item.NormalEndColor ?? NormalEndColor.Value;
                borderColor = e.Item.NormalBorderColor ?? NormalBorderColor;
            } 
            else if((e.ItemState & EListItemState.Pressed) != 0)
            {
                // While items are being moved, pressed and highlighted rows show normal colours
                // with no border, so only the dragged row stands out.
                if(!IsMovingItems)
                {
                    startColor = e.Item.PressedStartColor ?? PressedStartColor;
                    endColor = e.Item.PressedEndColor ?? PressedEndColor;
                    borderColor = e.Item.PressedBorderColor ?? PressedBorderColor;
                } else
                {
                    // Normal colours are used only when the control or the item sets a full start
                    // and end pair. When the control pair is missing the item's pair is present,
                    // so .Value is never reached on a null.
                    if((NormalStartColor != null && NormalEndColor != null)
                       || (e.Item.NormalStartColor != null && e.Item.NormalEndColor != null))
                    {
                        startColor = e.Item.NormalStartColor ?? NormalStartColor.Value;
                        endColor = e.Item.NormalEndColor ?? NormalEndColor.Value;
                    }
                }
            } else if((e.ItemState & EListItemState.Highlighted) != 0)
            {
                if(!IsMovingItems)
                {
                    // Highlighted|Selected uses the selected colours, so hovering does not hide a
                    // selection.
                    if((e.ItemState & EListItemState.Selected) != 0)
                    {
                        startColor = e.Item.SelectedStartColor ?? SelectedStartColor;
                        endColor = e.Item.SelectedEndColor ?? SelectedEndColor;
                        borderColor = e.Item.SelectedBorderColor ?? SelectedBorderColor;
                    } else
                    {
                        startColor = e.Item.HighlightedStartColor ?? HighlightedStartColor;
                        endColor = e.Item.HighlightedEndColor ?? HighlightedEndColor;
                        borderColor = e.Item.HighlightedBorderColor ?? HighlightedBorderColor;
                    }
                } else
                {
                    if((NormalStartColor != null && NormalEndColor != null)
                       || (e.Item.NormalStartColor != null && e.Item.NormalEndColor != null))
                    {
                        startColor = e.Item.NormalStartColor ?? NormalStartColor.Value;
                        endColor = e.Item.NormalEndColor ?? NormalEndColor.Value;
                    }
                }
            } else if((e.ItemState & EListItemState.Selected) != 0)
            {
                startColor = e.Item.SelectedStartColor ?? SelectedStartColor;
                endColor = e.Item.SelectedEndColor ?? SelectedEndColor;
                borderColor = e.Item.SelectedBorderColor ?? SelectedBorderColor;
            }
            if(!done)
            {
                // A disabled control grays the chosen fill colours and the border, if there is
                // one.
                if(!Enabled)
                {
                    startColor = startColor.GetGrayedColor();
                    endColor = endColor.GetGrayedColor();
                    if(borderColor != null)
                    {
                        borderColor = borderColor.Value.GetGrayedColor();
                    }
                }
                // A solid fill is used when both colours are equal, or when IsPerformanceFast is
                // false and IsSupportSimpleOptimization is set. Otherwise a horizontal gradient
                // runs from start to end.
                bool isSimpleGradient = startColor == endColor || (!QualityManager.IsPerformanceFast && IsSupportSimpleOptimization);
                if(isSimpleGradient)
                {
                    using(var gradientBrush = new SolidBrush(startColor))
                    {
                        e.Graphics.FillRectangle(gradientBrush, e.ClientRectangle);
                    }
                } else
                {
                    using(var gradientBrush = new System.Drawing.Drawing2D.LinearGradientBrush(e.ClientRectangle,
                                                startColor,
                                                endColor,
                                                System.Drawing.Drawing2D.LinearGradientMode.Horizontal))
                    {
                        e.Graphics.FillRectangle(gradientBrush, e.ClientRectangle);
                    }
                }
                if(borderColor != null)
                {
                    // A solid fill gets a darkened border for contrast. The rectangle is one pixel
                    // smaller in each direction because DrawRectangle with a 1 pixel pen covers
                    // width+1 by height+1 pixels.
                    using (var borderPen = new Pen(isSimpleGradient ? ControlPaint.Dark(borderColor.Value) : borderColor.Value))
                    {
                        var b = new Rectangle(e.ClientRectangle.Location,
                                             new Size(e.ClientRectangle.Width - 1, e.ClientRectangle.Height - 1));
                        e.Graphics.DrawRectangle(borderPen, b);
                    }
                }
                // An item reached by keyboard gets a dotted focus rectangle inset one pixel, drawn
                // over the fill and border.
                if((e.ItemState & EListItemState.KeyboardControlled) != 0)
                {
                    var focusBounds = new Rectangle(e.ClientRectangle.Location, e.ClientRectangle.Size);
                    focusBounds.Inflate(-1, -1);
                    ControlPaint.DrawFocusRectangle(e.Graphics, focusBounds);
                }
            }
        }

        /// <summary>
        /// Draws the check box image for an item and returns the padding widened by the check box
        /// width plus a 2 pixel gap, on the side given by IsCheckBoxesLeftAligned.
        /// </summary>
        private Padding DrawDefaultItemCheckBoxes(AdvancedListItemPaintEventArgs e, Padding itemPadding)
        {
            // Hidden check boxes and dragged items return the padding unchanged.
            if(IsShowCheckBoxes && (e.ItemState & EListItemState.Dragged) == 0)
            {
                Rectangle visibleCheckBoxRectangle = GetVisibleRectangleOfCheckBox(e.Item);
                AdvancedStatesImageRenderer renderer;
                EButtonState checkImageState;
                // A null ShowCheckBox means the box is shown. When it is false no image is drawn,
                // but the space is still reserved below, so text stays aligned with rows that show
                // a box.
                if(e.Item.ShowCheckBox == null || e.Item.ShowCheckBox.Value)
                {
                    // Checked items use the second renderer. For the image state, disabled wins
                    // over mouse-over, and mouse-over wins over mouse-down.
                    renderer = e.Item.Checked ? _checkXRenderer : _checkRenderer;
                    checkImageState = EButtonState.Normal;
                    if (!e.Item.CheckEnabled)
                    {
                        checkImageState = EButtonState.Disabled;
                    }
                    else if ((e.ItemState & EListItemState.CheckBoxHighlighted) != 0)
                    {
                        checkImageState = EButtonState.MouseOver;
                    }
                    else if ((e.ItemState & EListItemState.CheckBoxPressed) != 0)
                    {
                        checkImageState = EButtonState.MouseDown;
                    }
                    Image imgToDraw = renderer.GetFinalImage(checkImageState);
                    if (imgToDraw != null)
                    {
                        // The image comes from a renderer, so drawing locks on it while it is in
                        // use.
                        lock (imgToDraw)
                        {
                            // When enabled, the image is drawn at its natural size at the box
                            // position. When disabled, it is drawn with the attributes from
                            // GetNeededImageAttributes.
                            if (Enabled)
                            {
                                e.Graphics.DrawImage(imgToDraw,
                                                     visibleCheckBoxRectangle.X,
                                                     visibleCheckBoxRectangle.Y,
                                                     imgToDraw.Width,
                                                     imgToDraw.Height);
                            }
                            else
                            {
                                e.Graphics.DrawImage(imgToDraw,
                                                     new Rectangle(visibleCheckBoxRectangle.Location, imgToDraw.Size),
                                                     0,
                                                     0,
                                                     imgToDraw.Width,
                                                     imgToDraw.Height,
                                                     GraphicsUnit.Pixel,
                                                     GetNeededImageAttributes());
                            }
                        }
                    }
                }

                // The width reserved is the visible box width plus 2, on the left or right
                // depending on IsCheckBoxesLeftAligned.
                if(IsCheckBoxesLeftAligned)
                {
                    itemPadding.Left += visibleCheckBoxRectangle.Width + 2;
                }
                else
                {
                    itemPadding.Right += visibleCheckBoxRectangle.Width + 2;
                }
            }
            return itemPadding;
        }
        #endregion Methods 
    }
}
