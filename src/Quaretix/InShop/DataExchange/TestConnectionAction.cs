/*
 * Tests the connection to the web server as an exchange action. Unless onlyFTP is set, it checks
 * the domain, then HTTPS when the configuration enables it, then sends the web service test
 * request. After that it lists the FTP root. Each step announces itself through Next, records
 * LastPhase and reports completion with RunFinishSubAction. A transporter exception ends RunAction
 * with ErrorFinish. The file also holds a helper that scales an image into a PNG thumbnail of at
 * most 80×60.
 */
using System;

using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Akce pro testování spojení s webserverem
	/// </summary>
	public class TestConnectionAction:BaseExchangeAction
	{
		#region Private members
		private const int MAX_STEPS=2; //test ftp+www

		private DataTransporter _Transfer;
		private UserData _UserData;
		private bool _onlyFTP=false;
		#endregion
		/// <summary>
		/// Metoda pro inicialiazaci
		/// </summary>
		protected override void Load()
		{
			// Set before base.Load so that OnInitAction handlers already see Count as 2.
			_Count = MAX_STEPS;
			base.Load();
		}
		/// <summary>
		/// Konstruktor
		/// </summary>
		/// <param name="Transfer">FTPTranfer Instance</param>
		public TestConnectionAction(DataTransporter Transfer, UserData UserData, bool onlyFTP)
		{
			_Transfer = Transfer;
			_UserData = UserData;
			_onlyFTP = onlyFTP;
		}
		/// <summary>
		/// Metoda provádí testy spojení
		/// </summary>
		/// <returns></returns>
		protected override EnumFinishState ProcessAction()
		{			
			if (!_onlyFTP)
			{
				// kontrola DNS
				Next(EnumAction.CHECKDOMAIN.ToString(), 1, out _Cancel, EnumFinishState.WarningFinish);
				LastPhase = "CHECKDOMAIN";
				_Transfer.CheckDomain();
				if (Cancel)
					return EnumFinishState.Cancel;
				RunFinishSubAction(EnumFinishState.NormalFinish);

				// kontrola HTTPS
				if (_UserData.ConfigTable.HTTPSIsEnabled)
				{
					Next(EnumAction.CHECKHTTPS.ToString(), 1, out _Cancel, EnumFinishState.WarningFinish);
					LastPhase = "CHECKHTTPS";
					// A failed HTTPS check returns ErrorFinish directly, without setting Error or
					// raising OnFinishSubAction.
					if (!_Transfer.CheckHttps())
						return EnumFinishState.ErrorFinish;
					if (Cancel)
						return EnumFinishState.Cancel;
					RunFinishSubAction(EnumFinishState.NormalFinish);         
				}

				// testování webové služby
				Next(EnumAction.TESTWWW.ToString(), 1, out _Cancel, EnumFinishState.WarningFinish);
				LastPhase = "TESTWEBSERVICE";
				_Transfer.SendWWWRequest(DataTransporter.EnumWWWAction.TESTWEBSERVICE, null);
				if (Cancel)
					return EnumFinishState.Cancel;
				RunFinishSubAction(EnumFinishState.NormalFinish);
			}		
	
			// testování FTP
			LastPhase = "TESTFTP";
			Next(EnumAction.TESTFTP.ToString(), 1, out _Cancel, EnumFinishState.NormalFinish);
            // The listing call itself is the test. If it throws, RunAction records ErrorFinish.
            // The cancel answer from the preceding Next is not checked at this step.
            string[] readed = _Transfer.ListDirectory("/");
			RunFinishSubAction(EnumFinishState.NormalFinish);
			return EnumFinishState.NormalFinish;
		}	
	}
	#region Image Thumbnail 
	class ImageSelector
	{
		private const int THUMBNAIL_WIDTH = 80;
		private const int THUMBNAIL_HEIGHT = 60;

		public static bool CreateThumbnailFromStream(System.IO.Stream originalImage, System.IO.Stream thumbnail,out int imageWidth,out int imageHeight,out int imageSize)
		{
			imageWidth = 0;
			imageHeight = 0;
			imageSize = 0;
			bool result;
			// Loaded outside the try/catch, so an unreadable image throws instead of returning
			// false.
			System.Drawing.Image sourceImage = System.Drawing.Image.FromStream(originalImage);
			try
			{
				try
				{
					imageWidth = sourceImage.Width;
					imageHeight = sourceImage.Height;
					imageSize = (int)originalImage.Length;
					int destWidth;
					int destHeight;
					// Clamping to the source size means images are never enlarged. A 40×20 image
					// keeps 40×20.
					int maxWidth = Math.Min(THUMBNAIL_WIDTH, imageWidth);
					int maxHeight = Math.Min(THUMBNAIL_HEIGHT, imageHeight);
					//výpočet velikosti náhledu
					if (sourceImage.Width > sourceImage.Height)
					{
						destWidth = maxWidth;
						// Multiplying by 1.0 avoids integer division. Examples: 800×600 becomes
						// 80×60, 300×600 becomes 30×60, and a square 100×100 takes the else branch
						// and becomes 60×60. A 1000×10 strip computes a height of 0, which is
						// raised to 1.
						destHeight = (int)(maxWidth * 1.0 / sourceImage.Width * sourceImage.Height);
						if (destHeight == 0)
							destHeight = 1;
					}
					else
					{
						destWidth = (int)(maxHeight * 1.0 / sourceImage.Height * sourceImage.Width);
						if (destWidth == 0)
							destWidth = 1;
						destHeight = maxHeight;
					}
					using (System.Drawing.Bitmap result2 = new System.Drawing.Bitmap(destWidth, destHeight, System.Drawing.Imaging.PixelFormat.Format32bppArgb))
					{
						
						using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(result2))
						{
							//náhled je nejlepší kvality
							g.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
							g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
							g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
							g.DrawImage(sourceImage, 0, 0, destWidth, destHeight);
							
							result2.Save(thumbnail,System.Drawing.Imaging.ImageFormat.Png);
							
							result = true;
						}
					}
				}
				catch
				{
					result = false;
				}
			}
			finally
			{
				sourceImage.Dispose();
			}
			return result;
		}		
	}
	#endregion
}
