using System.Windows.Forms;
using NewUIControls;
using Xunit;

namespace NewUIControls.Tests
{
    public class ResizersInfoTests
    {
        [Fact]
        public void SavedSizesComeBackFromTheSerializedString()
        {
            using (var saved = new AdvancedTableLayoutPanel())
            using (var restored = new AdvancedTableLayoutPanel())
            {
                foreach (var panel in new[] { saved, restored })
                {
                    panel.ColumnCount = 2;
                    panel.ColumnStyles.Add(new ColumnStyle());
                    panel.ColumnStyles.Add(new ColumnStyle());
                    panel.RowStyles.Add(new RowStyle());
                }
                saved.ColumnStyles[0] = new ColumnStyle(SizeType.Absolute, 120.5f);
                saved.ColumnStyles[1] = new ColumnStyle(SizeType.Percent, 40f);
                saved.RowStyles[0] = new RowStyle(SizeType.Absolute, 33f);

                restored.RestoreResizersInfo(saved.SaveResizersInfo().GetSerializedString());

                Assert.Equal(SizeType.Absolute, restored.ColumnStyles[0].SizeType);
                Assert.Equal(120.5f, restored.ColumnStyles[0].Width);
                Assert.Equal(SizeType.Percent, restored.ColumnStyles[1].SizeType);
                Assert.Equal(40f, restored.ColumnStyles[1].Width);
                Assert.Equal(33f, restored.RowStyles[0].Height);
            }
        }
    }
}
