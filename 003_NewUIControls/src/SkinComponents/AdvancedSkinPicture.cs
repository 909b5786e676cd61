/*
 * A skin element of type Picture that holds an image and a PictureBoxSizeMode. The ControlType
 * override reports ESkinControlType.Picture, and the size mode defaults to AutoSize. Both
 * properties simply store values, with no validation or change notification.
 */
using System.Windows.Forms;
using System.Drawing;

namespace NewUIControls.SkinComponents
{
    /// <summary>
    /// Picture based on image from skin collection 
    /// </summary>
    public class AdvancedSkinPicture : AdvancedSkinControl
    {
        private Image _image;
        private PictureBoxSizeMode _sizeMode = PictureBoxSizeMode.AutoSize;

        protected override ESkinControlType ControlType
        {
            get { return ESkinControlType.Picture; }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; }
        }

        public PictureBoxSizeMode SizeMode
        {
            get { return this._sizeMode; }
            set { this._sizeMode = value; }
        }
    }
}
