/*
 * Opens a modeless viewer form for an image with its display name and size text. All four
 * properties are set before UpdateGUI, so the form can show them.
 */
using System;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.ImageViewer
{
	public static class ImageViewerHelper
	{
		public static void ShowImage( System.Drawing.Image image, String imageName, String imageSize, DesignerInfrastructure infrastructure )
		{
			ImageViewerForm form = new ImageViewerForm();
			form.Image = image;
			form.ImageName = imageName;
			form.ImageSize = imageSize;
			form.Infrastructure = infrastructure;
			form.UpdateGUI();
			form.Show();
		}
	}
}
