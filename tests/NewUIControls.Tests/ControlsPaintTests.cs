/*
 * Smoke-tests every public concrete Control or ToolStripItem in the controls assembly that has a
 * parameterless constructor, except forms. Each one is created, skinned through
 * AdvancedSkinManager, shown and painted, first in design mode and then in running mode. A type
 * passes when none of these steps throws. A second test paints an AdvancedListBox that shows check
 * boxes and an AdvancedTrackBar that is never skinned, and checks that the list gives its first
 * item a check box of nonzero width.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using NewUIControls.SkinComponents;
using Xunit;

namespace NewUIControls.Tests
{
    public class ControlsPaintTests
    {
        /// <summary>
        /// Yields full type names; the test turns each back into a Type with GetType on the same
        /// assembly.
        /// </summary>
        public static IEnumerable<object[]> ControlTypes()
        {
            return typeof(AdvancedButton).Assembly.GetExportedTypes()
                .Where(t => !t.IsAbstract && !typeof(Form).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
                .Where(t => typeof(Control).IsAssignableFrom(t) || typeof(ToolStripItem).IsAssignableFrom(t))
                .Select(t => new object[] { t.FullName });
        }

        [Theory]
        [MemberData(nameof(ControlTypes))]
        public void EveryControlOpensIsSkinnedAndPaintsInDesignAndRunningMode(string typeName)
        {
            Type type = typeof(AdvancedButton).Assembly.GetType(typeName);
            UiTestHelper.Run(() =>
            {
                // Design mode is set first and running mode after it, so each type goes through
                // both passes inside one Run call.
                UiTestHelper.SetDesignMode();
                ShowSkinAndPaint(type);
                UIEnvironment.SetRunningMode();
                ShowSkinAndPaint(type);
            });
        }

        [Fact]
        public void ARendererWithoutAnImagePaintsTheListsCheckBoxesAndAnUnskinnedTrackBar()
        {
            UiTestHelper.Run(() =>
            {
                UIEnvironment.SetRunningMode();
                using (var form = new Form { Size = new Size(320, 240) })
                using (var bar = new AdvancedTrackBar { Size = new Size(150, 60) })
                {
                    var list = new AdvancedListBox { Size = new Size(200, 100), IsShowCheckBoxes = true };
                    form.Controls.Add(list);
                    list.Items.Add(new AdvancedListItem("a"));
                    // Only the list is skinned; the track bar is neither added to the form nor
                    // skinned.
                    AdvancedSkinManager.ApplySkinForItem(list);
                    UiTestHelper.Show(form);

                    // Once the form is shown, the first item's check box must have a visible
                    // width.
                    Assert.NotEqual(0, list.GetVisibleRectangleOfCheckBox(list.Items[0]).Width);
                    using (var bitmap = new Bitmap(200, 100))
                    using (Graphics graphics = Graphics.FromImage(bitmap))
                    {
                        // Both controls paint onto one 200 by 100 bitmap by raising OnPaint
                        // through the helper with each control's client rectangle.
                        foreach (Control control in new Control[] { bar, list })
                        {
                            UiTestHelper.Raise(control, "OnPaint", new PaintEventArgs(graphics, control.ClientRectangle));
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Creates the type and, if it is not a Control, wraps the ToolStripItem in a new ToolStrip
        /// so it can be sized, skinned and painted like a control.
        /// </summary>
        private static void ShowSkinAndPaint(Type type)
        {
            object created = Activator.CreateInstance(type);
            var control = created as Control;
            if (control == null)
            {
                control = new ToolStrip();
                ((ToolStrip)control).Items.Add((ToolStripItem)created);
            }
            using (control)
            using (var form = new Form { Size = new Size(320, 240) })
            {
                control.Size = new Size(150, 60);
                AdvancedSkinManager.ApplySkinForItem(control);
                // A ToolStripDropDown is not added to the form; it is shown as a popup at the
                // form's origin after the form is shown.
                var dropDown = control as ToolStripDropDown;
                if (dropDown == null)
                {
                    form.Controls.Add(control);
                }
                UiTestHelper.Show(form);
                dropDown?.Show(form, Point.Empty);
                // The painted bitmap is disposed at once, because only the absence of an exception
                // is checked.
                UiTestHelper.Paint(control).Dispose();
            }
        }
    }
}
