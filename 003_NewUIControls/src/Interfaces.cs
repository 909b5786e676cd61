/*
 * Declares three small contracts: a comparer that also carries a SortOrder, an Enabled/Visible
 * pair, and list items that expose text, an image and an optional offset and padding.
 */
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace NewUIControls
{
    public interface ISortComparer : IComparer
    {
        SortOrder SortOrder { get; set; }
    }

    public interface IControlable
    {
        bool Enabled { get; set; }

        bool Visible { get; set; }
    }

    public interface IListMember
    {
        string TextValue { get; }

        Image ImageValue { get; }

        Point? ImageOffset { get; }

        Padding? TextPadding { get; }
    }
}
