/*
 * Tests two coordinating components. AdvancedLogicGroup receives controls through
 * DesignerLogicItem entries and passes its own Enabled and Visible to them as LogicBehavior
 * allows, holding back changes made between BeginInit and EndInit. AdvancedTabBase pairs each
 * tab's trigger button with an item panel. The tab tests show three such pairs on a form and check
 * selection by click, by name, after removal, under cancellation, with out-of-range indexes and
 * while frozen.
 */
using System;
using System.Windows.Forms;
using Xunit;
using ELogicBehavior = NewUIControls.AdvancedLogicGroup.ELogicBehavior;

namespace NewUIControls.Tests
{
    public class LogicGroupAndTabTests
    {
        /// <summary>
        /// Wraps each control in its own DesignerLogicItem, in the order given.
        /// </summary>
        private static AdvancedLogicGroup GroupOf(ELogicBehavior behavior, params Control[] controls)
        {
            var group = new AdvancedLogicGroup { LogicBehavior = behavior };
            foreach (Control control in controls)
            {
                group.LogicItems.Add(new AdvancedLogicGroup.DesignerLogicItem(control));
            }
            return group;
        }

        [Fact]
        public void LogicGroupPassesEnabledAndVisibleToItsItems()
        {
            var first = new Button();
            var second = new TextBox();
            var group = GroupOf(ELogicBehavior.ControlBoth, first, second);
            // An item made without a control is added as well; setting the group's state must not
            // fail on it and must still reach both real controls.
            group.LogicItems.Add(new AdvancedLogicGroup.DesignerLogicItem());

            group.Enabled = false;
            group.Visible = false;

            Assert.False(first.Enabled || second.Enabled);
            Assert.False(first.Visible || second.Visible);
        }

        /// <summary>
        /// ControlVisible passes on only Visible, so the button stays enabled; ControlEnable passes
        /// on only Enabled, so it stays visible.
        /// </summary>
        [Theory]
        [InlineData(ELogicBehavior.ControlVisible, true, false)]
        [InlineData(ELogicBehavior.ControlEnable, false, true)]
        public void LogicGroupPassesOnlyWhatItsBehaviourAllows(ELogicBehavior behavior, bool enabled, bool visible)
        {
            var control = new Button();
            var group = GroupOf(behavior, control);

            group.Enabled = false;
            group.Visible = false;

            Assert.Equal(enabled, control.Enabled);
            Assert.Equal(visible, control.Visible);
        }

        /// <summary>
        /// Between BeginInit and EndInit the button keeps its state; EndInit then applies both held
        /// changes.
        /// </summary>
        [Fact]
        public void LogicGroupHoldsChangesMadeWhileInitialisingUntilEndInit()
        {
            var control = new Button();
            var group = GroupOf(ELogicBehavior.ControlBoth, control);

            group.BeginInit();
            group.Enabled = false;
            group.Visible = false;
            Assert.True(control.Enabled && control.Visible);
            group.EndInit();

            Assert.False(control.Enabled || control.Visible);
        }

        /// <summary>
        /// Shows a form with three tabs named one, two and three, each a trigger button and a panel.
        /// </summary>
        private static void WithTabs(Action<AdvancedTabBase, AdvancedButton[], Panel[]> test)
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                using (var tabs = new AdvancedTabBase())
                {
                    var buttons = new AdvancedButton[3];
                    var pages = new Panel[3];
                    string[] names = { "one", "two", "three" };
                    for (int i = 0; i < 3; i++)
                    {
                        // Buttons are placed 80 pixels apart and panels at top 40, and each tab's
                        // Name matches its button caption.
                        buttons[i] = new AdvancedButton { Caption = names[i], Left = i * 80 };
                        pages[i] = new Panel { Top = 40 };
                        form.Controls.Add(buttons[i]);
                        form.Controls.Add(pages[i]);
                        tabs.Tabs.Add(new AdvancedTabBase.TabItemBase { Name = names[i], TriggerButton = buttons[i], Item = pages[i] });
                    }
                    UiTestHelper.Show(form);
                    test(tabs, buttons, pages);
                }
            });
        }

        /// <summary>
        /// Clicking button 1 selects tab 1, shows only its panel and marks only its button as
        /// selected. Selecting by the name "three" succeeds, while the unknown "four" returns false
        /// and keeps tab 2. changed ends at 2: the click and the named selection.
        /// </summary>
        [Fact]
        public void TabBaseShowsTheSelectedTabsItemAndSelectsItsButton()
        {
            WithTabs((tabs, buttons, pages) =>
            {
                int changed = 0;
                tabs.SelectedIndexChanged += (s, e) => changed++;

                buttons[1].PerformClick();
                Assert.Equal(1, tabs.SelectedIndex);
                Assert.Equal(new[] { false, true, false }, Array.ConvertAll(pages, p => p.Visible));
                Assert.Equal(new[] { false, true, false }, Array.ConvertAll(buttons, b => b.Selected));

                Assert.True(tabs.SetSelectedTabByName("three"));
                Assert.Equal("three", tabs.SelectedItemName);
                Assert.True(pages[2].Visible && !pages[1].Visible);
                Assert.False(tabs.SetSelectedTabByName("four"));
                Assert.Equal(2, tabs.SelectedIndex);
                Assert.Equal(2, changed);
            });
        }

        /// <summary>
        /// Removing the selected last tab sets SelectedIndex to -1 and SelectedItemName to an empty
        /// string.
        /// </summary>
        [Fact]
        public void RemovingTheSelectedLastTabLeavesNoneSelected()
        {
            WithTabs((tabs, buttons, pages) =>
            {
                tabs.SelectedIndex = 2;

                tabs.Tabs.RemoveAt(2);

                Assert.Equal(-1, tabs.SelectedIndex);
                Assert.Equal(string.Empty, tabs.SelectedItemName);
            });
        }

        /// <summary>
        /// The handler cancels only a move to index 2, so clicking button 2 leaves tab 0 selected
        /// and its panel shown.
        /// </summary>
        [Fact]
        public void CancellingSelectedIndexChangingKeepsTheSelectedTab()
        {
            WithTabs((tabs, buttons, pages) =>
            {
                tabs.SelectedIndex = 0;
                tabs.SelectedIndexChanging += (s, e) => e.Cancel = e.NewIndex == 2;

                buttons[2].PerformClick();

                Assert.Equal(0, tabs.SelectedIndex);
                Assert.True(pages[0].Visible && !pages[2].Visible);
            });
        }

        /// <summary>
        /// -2 lies below -1 and 3 lies past the last of three tabs; both must throw and leave tab 1
        /// selected.
        /// </summary>
        [Theory]
        [InlineData(-2)]
        [InlineData(3)]
        public void TabBaseRefusesAnIndexOutsideItsTabs(int index)
        {
            WithTabs((tabs, buttons, pages) =>
            {
                tabs.SelectedIndex = 1;

                Assert.Throws<ArgumentOutOfRangeException>(() => tabs.SelectedIndex = index);
                Assert.Equal(1, tabs.SelectedIndex);
            });
        }

        /// <summary>
        /// With FreezeBehavior on, clicking a trigger button does not change the selection.
        /// </summary>
        [Fact]
        public void TabBaseIgnoresItsButtonsWhileFrozen()
        {
            WithTabs((tabs, buttons, pages) =>
            {
                tabs.SelectedIndex = 0;
                tabs.FreezeBehavior = true;

                buttons[1].PerformClick();

                Assert.Equal(0, tabs.SelectedIndex);
            });
        }
    }
}
