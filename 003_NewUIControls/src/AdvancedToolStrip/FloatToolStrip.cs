/*
 * Lets a tool strip float: a press on its grip moves it into a new tool window placed near its old
 * screen spot, then raises Undocked.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace NewUIControls.AdvancedToolStrip
{
	public class FloatToolStrip : ToolStrip
	{
		private Form floatForm;

		#region Public members
		public Form FloatForm
		{
			get { return floatForm; }
		}
		#endregion

		#region Event handling

		protected override void OnMouseDown( MouseEventArgs mea )
		{
			// Floats only on a grip press while not already hosted in the float window; every
			// other press goes to normal handling.
			if ( GripRectangle.Contains( mea.Location ) && ( floatForm == null || this.Parent != floatForm ) )
			{
				Point loc = this.PointToScreen( Point.Empty );
				floatForm = new Form();
				floatForm.Owner = this.FindForm();
				floatForm.StartPosition = FormStartPosition.Manual;
				Point offset = loc;
				// A strip at screen (100, 40) opens its window at (105, 45).
				offset.Offset( 5, 5 );
				floatForm.Location = offset;
				floatForm.Text = this.Text;
				floatForm.FormBorderStyle = FormBorderStyle.FixedToolWindow;
				floatForm.ClientSize = this.Size;
				floatForm.Controls.Add( this );
				floatForm.Show();
				if ( Undocked != null )
					Undocked( this, EventArgs.Empty );
			}
			else
			{
				base.OnMouseDown( mea );
			}
		}
		#endregion

		#region Events
		public event EventHandler Undocked;
		#endregion
	}
}
