/*
 * Event data for a list item. Each constructor keeps the original text and image unchanged and
 * exposes a writable new text, new image, text padding and image offset, which a handler can
 * replace. All three constructors funnel into the seven-argument one.
 */
using System.Drawing;
using System.Windows.Forms;

namespace NewUIControls
{
    public class ListMemberEventArgs : System.EventArgs
    {
        private readonly string _originalText;
        private string _newText;

        private readonly Image _originalImage;
        private Image _newImage;

        private readonly object _item;

        private Padding _textPadding;
        private Point _imageOffset;

        /// <summary>
        /// Both image slots are left null, so handlers see no image unless they assign NewImage.
        /// </summary>
        public ListMemberEventArgs(object item, string originalText, string newText, Padding textPadding, Point imageOffset)
            : this(item, originalText, newText, null, null, textPadding, imageOffset)
        {
            
        }

        /// <summary>
        /// One text and one image fill both the original and new slots. NewText equals OriginalText
        /// until a handler changes it, which makes a change detectable.
        /// </summary>
        public ListMemberEventArgs(object item, string text, Image image, Padding textPadding, Point imageOffset)
            : this(item, text, text, image, image, textPadding, imageOffset)
        {
            
        }

        public ListMemberEventArgs(object item, string originalText, string newText, Image originalImage, Image newImage,
            Padding textPadding, Point imageOffset)
        {
            _item = item;

            _originalText = originalText;
            _newText = newText;
            _originalImage = originalImage;
            _newImage = newImage;
            _textPadding = textPadding;
            _imageOffset = imageOffset;
        }

        public Padding TextPadding
        {
            get { return _textPadding; }
            set { _textPadding = value; }
        }

        public Point ImageOffset
        {
            get { return _imageOffset; }
            set { _imageOffset = value; }
        }

        public string OriginalText
        {
            get { return _originalText; }
        }

        public string NewText
        {
            get { return _newText; }
            set { _newText = value; }
        }

        public Image OriginalImage
        {
            get { return _originalImage; }
        }

        public Image NewImage
        {
            get { return _newImage; }
            set { _newImage = value; }
        }

        public object Item
        {
            get { return _item; }
        }
    }
}
