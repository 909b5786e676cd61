/*
 * Covers the list view's column sorting and the comparers behind it. The view tests use three
 * columns tagged String, Number and Date and three rows whose values sit in sub-item Tags. They
 * call SortMediadataList with a column index and read the item texts back in order. The comparer
 * tests pass raw strings or whole rows to Compare and check its sign in both directions, how
 * SortOrder changes it, and where empty values go.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace NewUIControls.Tests
{
    public class ListViewSortingTests
    {
        /// <summary>
        /// Size sorts 9, 10, 100 as numbers (a,b,c, where text order would give b,c,a), and a
        /// second call reverses it; a new column starts ascending, so the dates give c (9:00), b
        /// (10:00), a (2021).
        /// </summary>
        [Fact]
        public void AColumnSortsByItsTagTypeAndASecondClickReversesIt()
        {
            ShowView(view =>
            {
                view.SortMediadataList(1);
                Assert.Equal("a,b,c", Names(view));
                view.SortMediadataList(1);
                Assert.Equal("c,b,a", Names(view));

                view.SortMediadataList(2);
                Assert.Equal("c,b,a", Names(view));
                view.SortMediadataList(0);
                Assert.Equal("a,b,c", Names(view));
            });
        }

        /// <summary>
        /// A null Tag leaves the column unsorted without error, while an unknown tag such as
        /// "Money" throws ArgumentException; either way the rows stay in their inserted order
        /// b,a,c.
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("Money")]
        public void AColumnWithoutAKnownTagIsNotSorted(string tag)
        {
            ShowView(view =>
            {
                view.Columns[0].Tag = tag;

                if (tag == null)
                {
                    view.SortMediadataList(0);
                }
                else
                {
                    Assert.Throws<ArgumentException>(() => view.SortMediadataList(0));
                }

                Assert.Equal("b,a,c", Names(view));
            });
        }

        /// <summary>
        /// An item that has only a name has no value in the size column; although it is inserted
        /// first, it ends last both ascending and descending.
        /// </summary>
        [Fact]
        public void ItemsWithoutAValueInTheColumnGoLastEitherWay()
        {
            ShowView(view =>
            {
                view.Items.Insert(0, new ListViewItem("none"));

                view.SortMediadataList(1);
                Assert.Equal("a,b,c,none", Names(view));
                view.SortMediadataList(1);
                Assert.Equal("c,b,a,none", Names(view));
            });
        }

        /// <summary>
        /// Each row gives a comparer, then the value that must sort first, then the other one;
        /// descending comparers therefore list the pair reversed. The hours 9:00 and 10:00 and the
        /// numbers 9 and 10 are in the opposite order as plain text.
        /// </summary>
        public static IEnumerable<object[]> Orderings()
        {
            yield return new object[] { new StringComparer(), "apple", "banana" };
            yield return new object[] { new NumericComparer(), "9", "10" };
            yield return new object[] { new DateComparer(), "2020-01-02 9:00", "2020-01-02 10:00" };
            yield return new object[] { new TextComparer(0, SortOrder.Ascending), "apple", "banana" };
            yield return new object[] { new NumberComparer(0, SortOrder.Ascending), "9", "10" };
            yield return new object[] { new DateTimeComparer(0, SortOrder.Ascending), "2020-01-02 9:00", "2020-01-02 10:00" };
            yield return new object[] { new TextComparer(0, SortOrder.Descending), "banana", "apple" };
            yield return new object[] { new NumberComparer(0, SortOrder.Descending), "10", "9" };
            yield return new object[] { new DateTimeComparer(0, SortOrder.Descending), "2020-01-02 10:00", "2020-01-02 9:00" };
            // ListViewSorter compares whole rows by sub-item 1 through the NumberComparer it is
            // given.
            yield return new object[] { new ListViewSorter(1, SortOrder.Ascending, new NumberComparer(1, SortOrder.Ascending)), Row("x", "9"), Row("y", "10") };
        }

        [Theory]
        [MemberData(nameof(Orderings))]
        public void EachComparerOrdersItsValuesAsItsNameSays(IComparer comparer, object smaller, object larger)
        {
            Assert.True(comparer.Compare(smaller, larger) < 0);
            Assert.True(comparer.Compare(larger, smaller) > 0);
            Assert.Equal(0, comparer.Compare(smaller, smaller));
        }

        /// <summary>
        /// Factories, so the same comparer can be built once with Descending and once with None.
        /// </summary>
        public static IEnumerable<object[]> Orderable()
        {
            yield return new object[] { (Func<SortOrder, IComparer>)(order => new StringComparer { SortOrder = order }), "apple", "banana" };
            yield return new object[] { (Func<SortOrder, IComparer>)(order => new NumericComparer { SortOrder = order }), "9", "10" };
            yield return new object[] { (Func<SortOrder, IComparer>)(order => new DateComparer { SortOrder = order }), "2020-01-02 9:00", "2020-01-02 10:00" };
            // The sorter takes its order from its own argument, while the inner NumberComparer
            // stays Ascending.
            yield return new object[] { (Func<SortOrder, IComparer>)(order => new ListViewSorter(1, order, new NumberComparer(1, SortOrder.Ascending))), Row("x", "9"), Row("y", "10") };
        }

        /// <summary>
        /// Descending flips the sign for the same pair, and None makes even different values
        /// compare as equal.
        /// </summary>
        [Theory]
        [MemberData(nameof(Orderable))]
        public void DescendingReversesTheOrderAndNoneMakesEveryPairEqual(Func<SortOrder, IComparer> create, object smaller, object larger)
        {
            Assert.True(create(SortOrder.Descending).Compare(smaller, larger) > 0);
            Assert.Equal(0, create(SortOrder.None).Compare(smaller, larger));
        }

        /// <summary>
        /// Both "" and null count as empty; sign is the expected result of comparing the empty
        /// value with "5": -1 when ascending, 1 when descending.
        /// </summary>
        public static IEnumerable<object[]> EmptyValues()
        {
            yield return new object[] { new StringComparer { SortOrder = SortOrder.Ascending }, "", -1 };
            yield return new object[] { new StringComparer { SortOrder = SortOrder.Descending }, null, 1 };
            yield return new object[] { new TextComparer(0, SortOrder.Ascending), null, -1 };
            yield return new object[] { new TextComparer(0, SortOrder.Descending), "", 1 };
            yield return new object[] { new NumberComparer(0, SortOrder.Descending), null, 1 };
            yield return new object[] { new DateTimeComparer(0, SortOrder.Descending), null, 1 };
        }

        [Theory]
        [MemberData(nameof(EmptyValues))]
        public void EmptyValuesSortFirstAscendingAndLastDescending(IComparer comparer, object empty, int sign)
        {
            Assert.Equal(sign, Math.Sign(comparer.Compare(empty, "5")));
            Assert.Equal(-sign, Math.Sign(comparer.Compare("5", empty)));
            Assert.Equal(0, comparer.Compare(empty, empty));
        }

        /// <summary>
        /// Digits from a non-Latin script are not read as a number: comparing them with "5" gives
        /// 0.
        /// </summary>
        [Fact]
        public void NumbersInOtherScriptsAreNotOrderedAsNumbers()
        {
            Assert.Equal(0, new NumberComparer(0, SortOrder.Ascending).Compare("\u0661\u0662", "5"));
        }

        /// <summary>
        /// Shows a details view with the three tagged columns and the rows b, a, c, and runs the
        /// test while the form is still open.
        /// </summary>
        private static void ShowView(Action<AdvancedListView> test)
        {
            UiTestHelper.Run(() =>
            {
                using (var form = new Form())
                {
                    var view = new AdvancedListView { View = View.Details, Dock = DockStyle.Fill };
                    view.Columns.Add(new ColumnHeader { Text = "Name", Tag = "String" });
                    view.Columns.Add(new ColumnHeader { Text = "Size", Tag = "Number" });
                    view.Columns.Add(new ColumnHeader { Text = "Made", Tag = "Date" });
                    view.Items.AddRange(new[] { Row("b", "10", "2020-01-02 10:00"), Row("a", "9", "2021-01-01 0:00"), Row("c", "100", "2020-01-02 9:00") });
                    form.Controls.Add(view);
                    UiTestHelper.Show(form);
                    test(view);
                }
            });
        }

        /// <summary>
        /// A row whose sub-items carry their values in Tag, which is what the list view sorts by.
        /// </summary>
        private static ListViewItem Row(params string[] values)
        {
            // The first value is both the item text and the Tag of sub-item 0; each further value
            // becomes a sub-item whose text and Tag are that value.
            var item = new ListViewItem(values[0]);
            item.SubItems[0].Tag = values[0];
            foreach (string value in values.Skip(1))
            {
                item.SubItems.Add(new ListViewItem.ListViewSubItem(item, value) { Tag = value });
            }
            return item;
        }

        /// <summary>
        /// Item texts in display order, joined with commas, for example "a,b,c".
        /// </summary>
        private static string Names(ListView view)
        {
            return string.Join(",", view.Items.Cast<ListViewItem>().Select(item => item.Text));
        }
    }
}
