using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Quaretix.InShop.Designer.SQLFS;
using System.Drawing.Drawing2D;

namespace Quaretix.InShop.Designer.GUI.Components
{
    /// <summary>
    /// ImageListBox with designer support only. It adds no behaviour of its own and has a default
    /// size of 316x229.
    /// </summary>
    public class MkFileListBox : ImageListBox
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public MkFileListBox()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal. The base class is always
			// disposed.
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// MkFileListBox
			// 
			this.Name = "MkFileListBox";
			this.Size = new System.Drawing.Size(316, 229);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
