/*
 * Loads a stored file's image away from the UI thread and opens it in a viewer, showing a wait
 * form while it loads. The worker's Parameters list carries data both ways: the SQLFile goes in at
 * index 0, and the worker adds the loaded image at index 1. The image comes from the file's
 * in-memory bytes if they are assigned. Otherwise OriginalFileName is tried as a local path, then
 * as an absolute URL to download.
 */
using System;
using System.Text;
using Quaretix.InShop.Designer.SQLFS;
using Quaretix.InShop.Designer.WaitForm;
using System.ComponentModel;
using System.Threading;
using System.Drawing;
using Quaretix.Utils;
using System.Net;
using System.IO;
using System.Windows.Forms;
using Quaretix.InShop.Designer.Modules;
using Quaretix.InShop.Designer.GUI.Components;

namespace Quaretix.InShop.Designer.ImageViewer
{
	public class AsyncImageViewer
	{
		//Zobrazi náhled fotografie kategorie
		public void ShowImage( SQLFile sqlFile, DesignerInfrastructure infrastructure )
		{
			try
			{
				// The wait cursor stays on through the blocking wait below, and finally resets it
				// even if loading or showing throws.
				Cursor.Current = Cursors.WaitCursor;
				ShowCategoryImageAsync( sqlFile, infrastructure );
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
		}

		//Zobrazi náhled fotografie kategorie v separatním vlákně
		private void ShowCategoryImageAsync( SQLFile sqlFile, DesignerInfrastructure infrastructure )
		{
			using ( WaitFormHelper waitHelper = new WaitFormHelper( infrastructure, true ) )
			{
				waitHelper.SetInfoLabel( infrastructure.LanguageManager.GetString( StringId.label_loading ) );
				waitHelper.Show();

				AVBackgroundWorker bw = new AVBackgroundWorker();
				bw.DoWork += new DoWorkEventHandler( bw_DoWork );
				bw.Parameters.Add( sqlFile );
				bw.RunWorkerAsync();

				// This loop blocks the method until the worker ends. DoEvents lets the wait form
				// repaint and other queued messages run meanwhile, and the 50 ms sleep stops the
				// loop from spinning.
				while ( bw.IsBusy )
				{
					Application.DoEvents();
					Thread.Sleep( 50 );
				}

				// A single entry means no image was loaded, so no viewer opens.
				if ( bw.Parameters.Count >= 2 )
					ImageViewerHelper.ShowImage( bw.Parameters[1] as System.Drawing.Image, sqlFile.OriginalFileName + sqlFile.OriginalExtension, sqlFile.GetFileSizeString(), infrastructure );
            }
		}

		//Vytvori obrazek dodaneho Uri
		private Image GetImageFromUrl( string url )
		{
			System.Drawing.Image tempImage = null;

			using ( WebClient imgwc = new WebClient() )
			{
				// A relative or malformed string returns null without downloading anything.
				if ( Uri.IsWellFormedUriString( url, UriKind.Absolute ) )
				{
					byte[] data = imgwc.DownloadData( url );
					tempImage = System.Drawing.Image.FromStream( new MemoryStream( data ) );
				}
			}
			return tempImage;
		}

		//Pri behu backgroundWorkera
		void bw_DoWork( object sender, DoWorkEventArgs e )
		{
			SQLFile sqlFile = ((AVBackgroundWorker) sender).Parameters[0] as SQLFile;

			if ( sqlFile.IsDataAssigned() )
			{
				// The stream stays open for the lifetime of the image created from it.
				MemoryStream ms = new MemoryStream( sqlFile.Data );
				{
					System.Drawing.Image tempImage = System.Drawing.Image.FromStream( ms );
					((AVBackgroundWorker) sender).Parameters.Add( tempImage ); // vlozi obrazek
				}
			}
			else
			{
				// Vstup obrazku do pameti
				try
				{
					// Any exception in this branch is caught, which leaves only the SQLFile in
					// Parameters.
					System.Drawing.Image tempImage = null;
					if ( File.Exists( sqlFile.OriginalFileName ) )
						tempImage = System.Drawing.Image.FromFile( sqlFile.OriginalFileName );
					else
					{
						tempImage = GetImageFromUrl( sqlFile.OriginalFileName );
					}

					if ( tempImage != null )
						((AVBackgroundWorker) sender).Parameters.Add( tempImage );
				}
				catch ( Exception ) { };
			}
		}
	}
}
