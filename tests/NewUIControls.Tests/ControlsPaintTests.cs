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
                UiTestHelper.SetDesignMode();
                ShowSkinAndPaint(type);
                UIEnvironment.SetRunningMode();
                ShowSkinAndPaint(type);
            });
        }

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
                var dropDown = control as ToolStripDropDown;
                if (dropDown == null)
                {
                    form.Controls.Add(control);
                }
                UiTestHelper.Show(form);
                dropDown?.Show(form, Point.Empty);
                UiTestHelper.Paint(control).Dispose();
            }
        }
    }
}
