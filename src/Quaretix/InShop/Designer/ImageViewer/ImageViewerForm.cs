using System;
using System.Drawing;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;

namespace Quaretix.InShop.Designer.ImageViewer
{
	/// <summary>
	/// Window that shows one image, zoomed to fit, with its name and size in the caption.
	/// </summary>
	public class ImageViewerForm : Form
	{
		private PictureBox picImage;

		public ImageViewerForm()
		{
			ClientSize = new Size(640, 480);
			StartPosition = FormStartPosition.CenterScreen;
			picImage = new PictureBox();
			picImage.Dock = DockStyle.Fill;
			picImage.SizeMode = PictureBoxSizeMode.Zoom;
			picImage.BackColor = Color.White;
			Controls.Add(picImage);
			KeyPreview = true;
			KeyDown += delegate(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Escape) Close(); };
		}

		public Image Image { get; set; }
		public string ImageName { get; set; }
		public string ImageSize { get; set; }
		public DesignerInfrastructure Infrastructure { get; set; }

		/// <summary>
		/// Shows the image and puts its name, pixel size and file size in the caption.
		/// </summary>
		public void UpdateGUI()
		{
			picImage.Image = Image;
			string text = ImageName;
			if (Image != null)
				text += " (" + Image.Width + " x " + Image.Height + ")";
			if (!string.IsNullOrEmpty(ImageSize))
				text += " " + ImageSize;
			Text = text;
			if (Image != null)
			{
				Rectangle screen = Screen.FromPoint(Cursor.Position).WorkingArea;
				ClientSize = new Size(Math.Min(Image.Width, screen.Width * 9 / 10), Math.Min(Image.Height, screen.Height * 9 / 10));
			}
			if (Infrastructure != null)
				Infrastructure.LanguageManager.LocalizeControl(this);
		}
	}
}
