/*
 * Turns an image from a local file or a downloaded URL into a resized copy written to a
 * caller-supplied stream, drawing it with high-quality bicubic interpolation onto a 32bpp ARGB
 * bitmap. The public methods fill a BackgroundWorkerArgument, start a MyBackgroundWorker whose
 * DoWork handler calls the private helpers, and then poll IsBusy every 50 ms with
 * Application.DoEvents while a wait form is shown. The worker writes its result code, dimensions,
 * byte size and any downloaded bytes back into that same argument object, and the caller reads
 * them only after the loop ends. The worker's Tag carries the WaitFormHelper, so progress messages
 * from the URL path can update its label. The max-size path may ask the user whether to shrink the
 * image and can store that answer in the SQL configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using Quaretix.InShop.Designer.GUI.Dialogs;
using System.Net;
using Quaretix.InShop.Designer.Modules;
using System.ComponentModel;
using System.Threading;
using Quaretix.InShop.Designer.WaitForm;

namespace Quaretix.InShop.Designer.ImageSelector
{
    /// <summary>
    /// Holds no state of its own; every call gets its inputs and its output stream through
    /// parameters or through a BackgroundWorkerArgument.
    /// </summary>
    public static class ImageProcessor
    {
        #region Helper
        // Parameters
        private const int THUMBNAIL_WIDTH = 200;
        /// <summary>
        /// Together with THUMBNAIL_WIDTH this bounds the box used by CreateThumbnailFromStream; a
        /// scaleFactor of 0.5 turns the 200 x 150 box into 100 x 75.
        /// </summary>
        private const int THUMBNAIL_HEIGHT = 150;
        private const long THUMBNAIL_JPEG_QUALITY = 40L;  // 0-100 - the higher the better, but the larger file size

        // Get the codec for JPEG
        // Article states that .NET GDI+ doesn't handle compression too well. All .gif files are converted to .png
        // http://msdn.microsoft.com/en-us/library/system.drawing.codec.aspx
        // http://msdn.microsoft.com/en-us/library/system.drawing.imaging.imagecodecinfo.aspx
        // http://msdn.microsoft.com/en-us/library/system.drawing.imaging.encoderparameter.aspx
        // http://support.microsoft.com/kb/815120
        // http://bytes.com/groups/net-c/528435-gif-to-jpg-system-drawing-efficiently-poor-quality
        private static ImageCodecInfo GetEncoderInfo(String mimeType)
        {
            // Top level encoders
            ImageCodecInfo[] encoders = ImageCodecInfo.GetImageEncoders();

            // Iterate through the available encoder looking for the JPEG encoder
            for (int j = 0; j < encoders.Length; ++j)
                if (encoders[j].MimeType == mimeType)
                    return encoders[j];
            // Null means no installed encoder reports exactly this MIME type; the == comparison is
            // ordinal and case-sensitive.
            return null;
        }

        // Generate the thumbnail from stream
        // This variant does not limit the size of thumbnail and saves the image using same encoder as original image was saved
        public static bool CreateThumbnailFromStream(Stream originalImage, Stream thumbnail, out int imageWidth, out int imageHeight, out int imageSize)
        {
            // Passes a scale of 1.0, so the result fits the full 200 x 150 box, or the original
            // size if that is smaller, and is written as PNG by the overload below.
            return CreateThumbnailFromStream(originalImage, thumbnail, 1.0f, out imageWidth, out imageHeight, out imageSize);
        }

        // a scale factor can be given to decrease thumbnail size
        public static bool CreateThumbnailFromStream(Stream originalImage, Stream thumbnail, float scaleFactor, out int imageWidth, out int imageHeight, out int imageSize)
        {
            // Default state to false
            imageWidth = 0;
            // These zeros are what the caller sees only if decoding throws; once decoding succeeds
            // they are replaced by the source values before any later failure.
            imageHeight = 0;
            imageSize = 0;

            // Use a using block so it's easy to dispose of the bitmaps etc.
            using (Image image = System.Drawing.Image.FromStream(originalImage))
            {
                // Only failures after decoding become a false return; an exception raised by
                // Image.FromStream above is outside this try and reaches the caller.
                try
                {
                    imageWidth = image.Width;
                    imageHeight = image.Height;
                    // Reports the byte length of the source stream, so the stream must support
                    // Length, as the FileStream and MemoryStream used by the callers do.
                    imageSize = (int)originalImage.Length;

                    // Calculate thumbnail width & height
                    int thumbnailWidth, thumbnailHeight;
                    // Capping the box at the source dimensions prevents upscaling: a 120 x 90
                    // image with scale 1.0 gets a 120 x 90 box instead of 200 x 150.
                    int maxThumbnailWidth = Math.Min((int)Math.Round(THUMBNAIL_WIDTH * scaleFactor), imageWidth);
                    int maxThumbnailHeight = Math.Min((int)Math.Round(THUMBNAIL_HEIGHT * scaleFactor), imageHeight);
                    // Landscape images are bounded by width and all others, squares included, by
                    // height; 800 x 600 gives 200 x 150 and 600 x 800 gives 112 x 150, because 150
                    // / 800 * 600 = 112.5 is truncated.
                    if (image.Width > image.Height)
                    {
                        thumbnailWidth = maxThumbnailWidth;
                        // Only one side is bounded, so a nearly square landscape image can exceed
                        // the box height: 1000 x 900 gives 200 x 180. A very flat image such as
                        // 1000 x 4 yields a height of 0, the Bitmap constructor throws, and the
                        // catch returns false.
                        thumbnailHeight = (int)((((double)maxThumbnailWidth) / image.Width) * image.Height);
                    }
                    else
                    {
                        thumbnailWidth = (int)((((double)maxThumbnailHeight) / image.Height) * image.Width);
                        thumbnailHeight = maxThumbnailHeight;
                    }

                    // now create the thumbnail - using dotnet methods
                    using (Bitmap thumbnailBitmap = new Bitmap(thumbnailWidth, thumbnailHeight, PixelFormat.Format32bppArgb))
                    {
                        using (Graphics thumbnailGraph = Graphics.FromImage(thumbnailBitmap))
                        {

                            // Source: http://bytes.com/groups/net-c/528435-gif-to-jpg-system-drawing-efficiently-poor-quality
                            // Source http://msdn.microsoft.com/en-us/library/system.drawing.graphics.compositingquality.aspx
                            thumbnailGraph.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                            // Source: http://msdn.microsoft.com/en-us/library/system.drawing.graphics.smoothingmode.aspx
                            thumbnailGraph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                            // Source: http://msdn.microsoft.com/en-us/library/system.drawing.graphics.interpolationmode.aspx
                            thumbnailGraph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            // The source is stretched into the whole target rectangle; the aspect
                            // ratio is kept only because of the sizes computed above.
                            thumbnailGraph.DrawImage(image, 0, 0, thumbnailWidth, thumbnailHeight);
                            // The output is always PNG, whatever the source format, and the 32bpp
                            // ARGB bitmap keeps transparency.
                            thumbnailBitmap.Save(thumbnail,
                                System.Drawing.Imaging.ImageFormat.Png);
                            return true;
                        }
                    }
                }
                catch
                {
                    // Any drawing or saving failure ends here; the out values may already hold the
                    // source width, height and byte size.
                    return false;
                }
            }
        }

        // Generate the thumbnail.... or image itself (when given size is bigger than original (or equal))
        // from stream, but using given max size, images keep the format of the original image
        public static bool CreateThumbnailFromStream2(Stream originalImage, Stream thumbnail, Size maxSize,
            DesignerInfrastructure infrastructure, bool askForResize, out int imageWidth, out int imageHeight, out int imageSize)
        {
            // Default state to false
            imageWidth = 0;
            imageHeight = 0;
            imageSize = 0;

            // Use a using block so it's easy to dispose of the bitmaps etc.
            using (Image image = System.Drawing.Image.FromStream(originalImage))
            {
                // The finally below flushes the log on every return from this try, but not when
                // Image.FromStream throws before it is reached.
                try
                {
                    // A factor of 1.0 means no resize: the image is redrawn at its own size and
                    // re-encoded in its original format.
                    double scaleFactor = 1.0;
                    imageWidth = image.Width;
                    imageHeight = image.Height;
                    // Stays the byte length of the source even after resizing, while imageWidth
                    // and imageHeight are replaced by the output dimensions further down.
                    imageSize = (int)originalImage.Length;

                    // test for image size
                    if ((imageWidth > maxSize.Width) || (imageHeight > maxSize.Height))
                    {
                        // check if resizing should be used
                        bool shouldResize = true;
                        // When askForResize is false, oversized images are shrunk without asking.
                        if (askForResize)
                        {
                            bool hideDialog = false;
                            // Starts as false so that any answer other than Yes keeps the
                            // full-size image even though it exceeds maxSize.
                            shouldResize = false;
                            string caption = infrastructure.LanguageManager.GetString("captionResizeProductThumbnail");
                            string mess = string.Format(infrastructure.LanguageManager.GetString("queryResizeProductThumbnail"),
                                maxSize.Width, maxSize.Height);
                            // The final true makes the dialog offer a "don't ask again" option,
                            // reported through hideDialog.
                            DialogResult res = StandardHTMLDialog.Show(caption, mess, MessageBoxButtons.YesNo, 
                                MessageBoxIcon.Question, infrastructure.LanguageManager, true, out hideDialog);
                            shouldResize = (res == DialogResult.Yes);
                            if (hideDialog)
                            {
                                // Only when the user chooses not to be asked again is the Yes or
                                // No answer stored as the remembered resize mode.
                                SaveThumbResizeMode(infrastructure, shouldResize);
                            }
                        }
                        if (shouldResize)
                        {
                            infrastructure.BusinessCore.WriteMessage("ImageProcessor start resizing, sourceImage.Width=" + imageWidth.ToString() + 
                                ", sourceImage.Height=" + imageHeight.ToString() + 
                                ", maxWidth=" + maxSize.Width.ToString() + ", maxHeight=" + maxSize.Height.ToString());
                            // Calculate thumbnail width & height
                            if (imageWidth > maxSize.Width && imageHeight > maxSize.Height)
                            {
                                // verify if width or height factor is bigger
                                double widthFactor = (double)maxSize.Width / (double)imageWidth;
                                double heightFactor = (double)maxSize.Height / (double)imageHeight;
                                // Taking the smaller factor applies the tighter limit: 1600 x 900
                                // into 800 x 800 gives width factor 0.5 and height factor 0.889,
                                // so the scale is 0.5 and the result is 800 x 450.
                                scaleFactor = Math.Min(widthFactor, heightFactor);
                            }
                            else if (imageWidth > maxSize.Width)
                            {
                                // Only the width is too large here; for 1200 x 500 into 800 x 800
                                // the scale is 0.667, giving 800 x 333.
                                scaleFactor = (double)maxSize.Width / (double)imageWidth;
                            }
                            else
                                scaleFactor = (double)maxSize.Height / (double)imageHeight;
                            infrastructure.BusinessCore.WriteMessage("ImageProcessor will resize, ScaleFactor=" + scaleFactor.ToString());
                        }
                    }

                    // Calculate thumbnail width & height
                    int thumbnailWidth = Math.Min((int)Math.Round(scaleFactor * imageWidth), imageWidth);
                    int thumbnailHeight = Math.Min((int)Math.Round(scaleFactor * imageHeight), imageHeight);
                    // From here the out values describe the output image, not the source, unlike
                    // CreateThumbnailFromStream, which reports source dimensions.
                    imageWidth = thumbnailWidth;
                    imageHeight = thumbnailHeight;
                    int targetWidth, targetHeight;
                    // Recomputes the shorter side from the source aspect ratio with truncation, so
                    // the bitmap can be a pixel smaller than the rounded values reported in
                    // imageWidth and imageHeight.
                    if (image.Width > image.Height)
                    {
                        targetWidth = thumbnailWidth;
                        targetHeight = (int)((((double)thumbnailWidth) / image.Width) * image.Height);
                    }
                    else
                    {
                        // For a 600 x 900 source at scale 0.5 the height is 450 and the width is
                        // 450 / 900 * 600 = 300.
                        targetWidth = (int)((((double)thumbnailHeight) / image.Height) * image.Width);
                        targetHeight = thumbnailHeight;
                    }

                    infrastructure.BusinessCore.WriteMessage("ImageProcessor resizing, creating targetImage Width=" + targetWidth.ToString() + ", Height=" + targetHeight.ToString());
                    // now create the thumbnail - using dotnet methods
                    using (Bitmap thumbnailBitmap = new Bitmap(targetWidth, targetHeight, PixelFormat.Format32bppArgb))
                    {
                        using (Graphics thumbnailGraph = Graphics.FromImage(thumbnailBitmap))
                        {
                            thumbnailGraph.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.HighQuality;
                            thumbnailGraph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                            thumbnailGraph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
                            thumbnailGraph.DrawImage(image, 0, 0, targetWidth, targetHeight);

                            infrastructure.BusinessCore.WriteMessage("ImageProcessor resizing, preparing encoder for jpeg");
                            // preparing encoding to JPEG
                            System.Drawing.Imaging.EncoderParameters encoderParams = new System.Drawing.Imaging.EncoderParameters(1);
                            encoderParams.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, THUMBNAIL_JPEG_QUALITY);

                            infrastructure.BusinessCore.WriteMessage("ImageProcessor resizing, saving targetImage as jpeg to stream");
                            // Saves with the source's RawFormat, so a PNG stays PNG and a JPEG
                            // stays JPEG; this format must have an installed encoder, or Save
                            // throws and the catch returns false.
                            thumbnailBitmap.Save(thumbnail, image.RawFormat);
                            infrastructure.BusinessCore.WriteMessage("ImageProcessor resizing, targetImage is saved");
                            return true;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Logs the full exception text, stack trace included, at error level before
                    // reporting failure.
                    infrastructure.BusinessCore.WriteMessage("ImageProcessor ERROR: " + e.ToString(), 1, Misc.Logging.LogRequestType.Error);
                    return false;
                }
                finally
                {
                    // Runs after both the true and false returns, so queued log messages are
                    // written even when the caller goes on to show an error.
                    infrastructure.LogObject.FlushQueue();
                }
            }
        }

        // save user selection as per session resizing of product images
        private static void SaveThumbResizeMode(DesignerInfrastructure infrastructure, bool canResize)
        {
            // Saves the user's resize answer to the SQL configuration, where other code can read
            // it back.
            string section = "";
            string key = "";

            section = "Modules.GUI.Codebooks.ProductsCodebook";
            // The key combines the machine name and the OS user name, so each user on each machine
            // has a separate entry within the same section.
            key = string.Format("ThumbResizeMode.{0}.{1}", Environment.MachineName, Environment.UserName);

            // Stored as an integer: 1 means resize and 0 means keep the original size.
            int val = 0;
            if (canResize)
                val = 1;
            infrastructure.SQLConfig.WriteValue(section, key, val);
            infrastructure.SQLConfig.ApplyChanges();
        }

        // creates thumbnail from file
        private static bool CreateThumbnailFromFileEx(string fileName, Stream thumbnail,
            DesignerInfrastructure infrastructure, out int imageWidth, out int imageHeight, out int imageSize)
        {
            // Uses a scale of 1.0, which leads to the 200 x 150 PNG thumbnail path.
            return CreateThumbnailFromFileEx(fileName, thumbnail, infrastructure, 1.0f, out imageWidth, out imageHeight, out imageSize);
        }

        // creates thumbnail from file with scale factor
        private static bool CreateThumbnailFromFileEx(string fileName, Stream thumbnail,
            DesignerInfrastructure infrastructure, float scaleFactor, out int imageWidth, out int imageHeight, out int imageSize)
        {

            // Reached from bw_DoWork2 on the worker thread, while the public caller is already
            // showing its own wait form with the same label.
            using (WaitFormHelper helper = new WaitFormHelper(infrastructure, true))
            {
                helper.SetInfoLabel(infrastructure.LanguageManager.GetString(Consts.LANGID_WAIT_MESSAGE_PROCESS_LOCAL_IMAGE));
                helper.Show();
                // FileMode.Open throws if the file does not exist; the exception is not caught
                // here and ends the worker's DoWork.
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    // The file stream stays open until the thumbnail has been fully written and is
                    // closed when the using block exits.
                    return CreateThumbnailFromStream(stream, thumbnail, scaleFactor, out imageWidth, out imageHeight, out imageSize);
                }
            }

        }

        // new version of previous function, thumbnail is limited by maxSize and askForResize determines if
        // before the resizing the user will be prompted by this method or not
        // images keep the format of the original image
        private static bool CreateThumbnailFromFileEx2(string fileName, Stream thumbnail,
            DesignerInfrastructure infrastructure, Size maxSize, bool askForResize,
            out int imageWidth, out int imageHeight, out int imageSize)
        {
            // Same wrapper as CreateThumbnailFromFileEx, but routes to the max-size path, which
            // keeps the source format and may ask the user before shrinking.
            using (WaitFormHelper helper = new WaitFormHelper(infrastructure, true))
            {
                helper.SetInfoLabel(infrastructure.LanguageManager.GetString(Consts.LANGID_WAIT_MESSAGE_PROCESS_LOCAL_IMAGE));
                helper.Show();
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    return CreateThumbnailFromStream2(stream, thumbnail, maxSize, infrastructure, askForResize, out imageWidth, out imageHeight, out imageSize);
                }
            }
        }

        // ? seems not to be used
        // Generate the thumbnail from a URL - Updated to support 'https' urls
        private static short CreateThumbnailFromURLEx(MyBackgroundWorker bw, string url, Stream thumbnail, 
            DesignerInfrastructure infrastructure, out int imageWidth, out int imageHeight, out int imageSize)
        {
            // Result codes: 0 means success, 1 an invalid URL, 2 a thumbnail that could not be
            // created, and 3 a download or other error.
            short result = 0;

            imageHeight = 0;
            imageWidth = 0;
            imageSize = 0;

            using (WebClient client = new WebClient())
            {
                try
                {
                    // The percentage is always 0; only the message matters, and bw_ProgressChanged
                    // shows it on the wait form.
                    bw.ReportProgress(0, infrastructure.LanguageManager.GetString(Consts.LANGID_WAIT_MESSAGE_CHECK_URL));
                    // Check URL validity
                    bool validUrl = CheckURL(url, infrastructure);
                    if (!validUrl)
                    {
                        result = 1;
                    }
                    else
                    {
                        bw.ReportProgress(0, infrastructure.LanguageManager.GetString(Consts.LANGID_WAIT_MESSAGE_GET_REMOTE_IMAGE));
                        // The whole response body is held in memory before any decoding is
                        // attempted.
                        byte[] img = client.DownloadData(url);

                        bw.ReportProgress(0, infrastructure.LanguageManager.GetString(Consts.LANGID_WAIT_MESSAGE_PROCESS_LOCAL_IMAGE));
                        // Calls the overload without a scale, so the thumbnail uses the full 200 x
                        // 150 box.
                        bool created = CreateThumbnailFromStream(new MemoryStream(img), thumbnail, out imageWidth, out imageHeight, out imageSize);
                        if (!created)
                            result = 2;
                    }
                }
                catch (WebException e)
                {
                    // Only timeouts get a dialog; any other WebException gives code 3 silently.
                    if (e.Status == WebExceptionStatus.Timeout)
                    {
                        StandardHTMLDialog.Show(
                            infrastructure.LanguageManager.GetString(Consts.LANGID_GENERIC_ERROR),
                            infrastructure.LanguageManager.GetString(Consts.LANGID_NO_ERROR_INFO_AFTER_TIMEOUT),
                            MessageBoxButtons.OK);
                    }
                    result = 3;
                }
                catch (Exception)
                {
                    // Any other failure, including one thrown by Image.FromStream inside
                    // CreateThumbnailFromStream, is reported with the same code 3.
                    result = 3;
                }
            }
            return result;
        }

        // Generate the thumbnail from a URL - Updated to support 'https' urls, with scale factor
        private static short CreateThumbnailFromURLEx(MyBackgroundWorker bw, string url, Stream thumbnail,
            DesignerInfrastructure infrastructure, float scaleFactor, out int imageWidth, out int imageHeight, out int imageSize,
            out byte[] originalImage
            )
        {
            // Stays null unless the download succeeds; once it does, the bytes are returned even
            // when the thumbnail then fails with code 2.
            originalImage = null;
            short result = 0;

            imageHeight = 0;
            imageWidth = 0;
            imageSize = 0;

            using (WebClient client = new WebClient())
            {
                try
                {
                    bw.ReportProgress(0, infrastructure.LanguageManager.GetString(Consts.LANGID_WAIT_MESSAGE_CHECK_URL));
                    // Check URL validity
                    bool validUrl = CheckURL(url, infrastructure);
                    if (!validUrl)
                    {
                        result = 1;
                    }
                    else
                    {
                        bw.ReportProgress(0, infrastructure.LanguageManager.GetString(Consts.LANGID_WAIT_MESSAGE_GET_REMOTE_IMAGE));
                        originalImage = client.DownloadData(url);

                        bw.ReportProgress(0, infrastructure.LanguageManager.GetString(Consts.LANGID_WAIT_MESSAGE_PROCESS_LOCAL_IMAGE));
                        // The MemoryStream wraps the downloaded array, so the Length that
                        // CreateThumbnailFromStream reads is exactly the download size.
                        bool created = CreateThumbnailFromStream(new MemoryStream(originalImage), thumbnail, scaleFactor, out imageWidth, out imageHeight, out imageSize);

                        if (!created)
                            result = 2;
                    }
                }
                catch (WebException e)
                {
                    if (e.Status == WebExceptionStatus.Timeout)
                    {
                        StandardHTMLDialog.Show(
                            infrastructure.LanguageManager.GetString(Consts.LANGID_GENERIC_ERROR),
                            infrastructure.LanguageManager.GetString(Consts.LANGID_NO_ERROR_INFO_AFTER_TIMEOUT),
                            MessageBoxButtons.OK);
                    }
                    // Code 3 covers both a timeout, after the dialog has been shown, and any other
                    // web failure.
                    result = 3;
                }
                catch (Exception)
                {
                    result = 3;
                }
            }
            return result;
        }

        // Generate the image from a URL - Updated to support 'https' urls
        private static short GetImageFromURLEx(MyBackgroundWorker bw, string url, 
            DesignerInfrastructure infrastructure, out Image image)
        {
            // Uses a different code set from the thumbnail methods: 1 means success, -1 an invalid
            // URL and 3 an error, so a 1 here does not mean invalid URL.
            image = null;
            short result = 0;

            using (WebClient client = new WebClient())
            {
                try
                {
                    // Check URL validity
                    bool validUrl = CheckURL(url, infrastructure);
                    if (!validUrl)
                    {
                        result = -1;
                    }
                    else
                    {
                        byte[] img = client.DownloadData(url);
                        // The MemoryStream is not disposed, which matches the GDI+ rule that a
                        // stream passed to Image.FromStream must stay open for as long as the
                        // image is used.
                        image = Image.FromStream(new MemoryStream(img));
                        result = 1;
                    }
                }
                catch (WebException e)
                {
                    if (e.Status == WebExceptionStatus.Timeout)
                    {
                        StandardHTMLDialog.Show(
                            infrastructure.LanguageManager.GetString(Consts.LANGID_GENERIC_ERROR),
                            infrastructure.LanguageManager.GetString(Consts.LANGID_NO_ERROR_INFO_AFTER_TIMEOUT),
                            MessageBoxButtons.OK);
                    }
                    // The caller owns any image already assigned; on a failure it stays null.
                    result = 3;
                }
                catch (Exception)
                {
                    result = 3;
                }
            }
            return result;
        }

        // get also original image data
        private static short GetImageFromURLEx(MyBackgroundWorker bw, string url,
            DesignerInfrastructure infrastructure, out Image image, out byte[] originalImage)
        {
            // Same as the overload above, but also returns the raw downloaded bytes, which can be
            // stored without re-encoding.
            image = null;
            originalImage = null;
            short result = 0;

            using (WebClient client = new WebClient())
            {
                try
                {
                    // Check URL validity
                    bool validUrl = CheckURL(url, infrastructure);
                    if (!validUrl)
                    {
                        result = -1;
                    }
                    else
                    {
                        originalImage = client.DownloadData(url);
                        // The decoded image depends on this MemoryStream, which wraps the same
                        // array returned in originalImage.
                        image = Image.FromStream(new MemoryStream(originalImage));
                        result = 1;
                    }
                }
                catch (WebException e)
                {
                    if (e.Status == WebExceptionStatus.Timeout)
                    {
                        StandardHTMLDialog.Show(
                            infrastructure.LanguageManager.GetString(Consts.LANGID_GENERIC_ERROR),
                            infrastructure.LanguageManager.GetString(Consts.LANGID_NO_ERROR_INFO_AFTER_TIMEOUT),
                            MessageBoxButtons.OK);
                    }
                    result = 3;
                }
                catch (Exception)
                {
                    result = 3;
                }
            }
            return result;
        }

        #endregion

        #region Pictures from file and URL
        // Creates thumbnail from file
        public static bool CreateThumbnailFromFile(string fileName, Stream thumbnail,
            DesignerInfrastructure infrastructure, out int imageWidth, out int imageHeight, out int imageSize)
        {
            // With no scale and no maxSize, bw_DoWork2 takes the CreateThumbnailFromFileEx path,
            // producing a 200 x 150 PNG thumbnail without any prompt.
            return CreateThumbnailFromFile(fileName, thumbnail, infrastructure, null, null, false,
                out imageWidth, out imageHeight, out imageSize);
        }

        // new version of previous function with max size, resize ask mechanism and scale factor definition
        //      scale factor and max size are mutually exclusive
        public static bool CreateThumbnailFromFile(string fileName, Stream thumbnail,
            DesignerInfrastructure infrastructure, float? givenScaleFactor, Size? maxSize, bool askForResize,
                out int imageWidth, out int imageHeight, out int imageSize)
        {
            BackgroundWorkerArgument bwA = new BackgroundWorkerArgument();
            // Preset to 2 because bw_DoWork2 writes only 1 or 0; if DoWork throws,
            // BackgroundWorker captures the exception, Result stays 2 and the method returns
            // false.
            bwA.Result = 2;
            using (WaitFormHelper helper = new WaitFormHelper(infrastructure, true))
            {
                helper.SetInfoLabel(infrastructure.LanguageManager.GetString(Consts.LANGID_WAIT_MESSAGE_PROCESS_LOCAL_IMAGE));
                helper.Show();

                MyBackgroundWorker bw = new MyBackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_DoWork2);
                bwA.Url = fileName;
                bwA.Thumbnail = thumbnail;
                bwA.Infrastructure = infrastructure;
                // The scale is ignored whenever maxSize has a value, because bw_DoWork2 checks
                // MaxSize first.
                if (givenScaleFactor.HasValue)
                    bwA.ScaleFactor = givenScaleFactor.Value;
                else
                    bwA.ScaleFactor = 1.0f;
                bwA.AskForResize = askForResize;
                bwA.MaxSize = maxSize;
                // No progress is enabled for the file path, so the label set above stays unchanged
                // for the whole operation.
                bw.Tag = helper;
                bw.RunWorkerAsync(bwA);
                // Blocks the caller until the worker ends, pumping window messages every 50 ms so
                // the wait form stays responsive; other UI events can also run during this loop.
                while (bw.IsBusy)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                // Read only after IsBusy turns false, when the worker has finished writing to bwA.
                imageWidth = bwA.ImageWidth;
                imageHeight = bwA.ImageHeight;
                imageSize = bwA.ImageSize;
            }
            // Only a 1 written by bw_DoWork2 counts as success; 0 and the preset 2 both return
            // false.
            return (bwA.Result == 1);
        }

        /// <summary>
        /// Same as CreateThumbnailFromFile with a scale factor of 1, but shows the message for loading a local image
        /// </summary>
        public static bool LoadPictureFromFile(string fileName, Stream outputPictureData,
            DesignerInfrastructure infrastructure, Size? maxSize, bool askForResize,
            out int imageWidth, out int imageHeight, out int imageSize)
        {
            // Works the same way as CreateThumbnailFromFile, but uses the "load" wait message and
            // always uses scale 1.0 when no maxSize is given.
            BackgroundWorkerArgument bwA = new BackgroundWorkerArgument();
            bwA.Result = 2;
            using (WaitFormHelper helper = new WaitFormHelper(infrastructure, true))
            {
                helper.SetInfoLabel(infrastructure.LanguageManager.GetString(Consts.LANGID_WAIT_MESSAGE_LOAD_LOCAL_IMAGE));
                helper.Show();

                MyBackgroundWorker bw = new MyBackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_DoWork2);
                bwA.Url = fileName;
                bwA.Thumbnail = outputPictureData;
                bwA.Infrastructure = infrastructure;
                // Matters only when maxSize is null; otherwise the max-size path sets its own
                // factor.
                bwA.ScaleFactor = 1.0f;
                bwA.AskForResize = askForResize;
                bwA.MaxSize = maxSize;
                bw.Tag = helper;
                bw.RunWorkerAsync(bwA);
                while (bw.IsBusy)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                imageWidth = bwA.ImageWidth;
                imageHeight = bwA.ImageHeight;
                imageSize = bwA.ImageSize;
            }
            return (bwA.Result == 1);
        }

        /// <summary>
        /// Downloads a URL and decodes it into an Image on a worker thread while the calling thread
        /// waits with a wait form shown.
        /// </summary>
        public static bool GetImageFromUrl(string Url,
        DesignerInfrastructure infrastructure, out Image image)
        {
            BackgroundWorkerArgument bwA = new BackgroundWorkerArgument();
            // A 2 left here, like the -1 or 3 from GetImageFromURLEx, makes the method return
            // false.
            bwA.Result = 2;
            using (WaitFormHelper helper = new WaitFormHelper(infrastructure, true))
            {
                helper.SetInfoLabel(infrastructure.LanguageManager.GetString(Consts.LANGID_WAIT_MESSAGE_GET_REMOTE_IMAGE));
                helper.Show();

                MyBackgroundWorker bw = new MyBackgroundWorker();
                bwA.Url = Url;
                bwA.Infrastructure = infrastructure;
                // Progress reporting is not enabled, and GetImageFromURLEx never reports progress,
                // so the remote-image label stays in place.
                bw.DoWork += new DoWorkEventHandler(bw_DoWork3);
                bw.Tag = helper;
                bw.RunWorkerAsync(bwA);
                while (bw.IsBusy)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                // The caller receives null whenever GetImageFromURLEx fails before decoding
                // succeeds.
                image = bwA.Image;
            }
            return (bwA.Result == 1);
        }

        // Generate the thumbnail from a URL - Updated to support 'https' urls
        // error returns: 1 - invalid URL, 2 - thumbnail not created, 3 - an error getting the image from given URL
        public static short CreateThumbnailFromURL(string url, Stream thumbnail, DesignerInfrastructure infrastructure, 
            out int imageWidth, out int imageHeight, out int imageSize)
        {
            // Uses scale 1, which gives the full 200 x 150 thumbnail box.
            return CreateThumbnailFromURL(url, thumbnail, infrastructure, 1f, out imageWidth, out imageHeight, out imageSize);
        }

        // error returns: 1 - invalid URL, 2 - thumbnail not created, 3 - an error getting the image from given URL
        public static short CreateThumbnailFromURL(string url, Stream thumbnail, DesignerInfrastructure infrastructure, 
            float scaleFactor, out int imageWidth, out int imageHeight, out int imageSize)
        {
            BackgroundWorkerArgument bwA = new BackgroundWorkerArgument();
            // Returned unchanged if the worker never writes a result, so it then reads the same as
            // "thumbnail not created".
            bwA.Result = (short)2;
            using (WaitFormHelper helper = new WaitFormHelper(infrastructure, true))
            {
                helper.SetInfoLabel(infrastructure.LanguageManager.GetString(Consts.LANGID_WAIT_MESSAGE_GET_REMOTE_IMAGE));
                helper.Show();

                MyBackgroundWorker bw = new MyBackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_DoWork);
                bwA.Url = url;
                bwA.Thumbnail = thumbnail;
                bwA.Infrastructure = infrastructure;
                // Maps 0 to 1 here; negative factors pass through and are replaced by 1 in
                // bw_DoWork.
                if (scaleFactor == 0f)
                    bwA.ScaleFactor = 1f;
                else
                    bwA.ScaleFactor = scaleFactor;
                // Enables the ReportProgress calls in CreateThumbnailFromURLEx; BackgroundWorker
                // posts these to the thread that started it, and when that is the UI thread, the
                // DoEvents loop below is what lets them run.
                bw.WorkerReportsProgress = true;
                bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
                bw.Tag = helper;
                bw.RunWorkerAsync(bwA);
                while (bw.IsBusy)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                imageWidth = bwA.ImageWidth;
                imageHeight = bwA.ImageHeight;
                imageSize = bwA.ImageSize;
            }
            // Returns the raw code (0 for success, 1, 2 or 3 for the failures listed above) rather
            // than a bool, so callers can tell an invalid URL from a failed download.
            return bwA.Result;
        }

        /// <summary>
        /// Does not set ScaleFactor; whatever value it holds, bw_DoWork replaces 0 or below with 1
        /// before use.
        /// </summary>
        public static short CreateThumbnailFromURL(string url, Stream thumbnail, DesignerInfrastructure infrastructure,
            out int imageWidth, out int imageHeight, out int imageSize, out byte[] originalImage)
        {
            BackgroundWorkerArgument bwA = new BackgroundWorkerArgument();
            bwA.Result = (short)2;
            using (WaitFormHelper helper = new WaitFormHelper(infrastructure, true))
            {
                helper.SetInfoLabel(infrastructure.LanguageManager.GetString(Consts.LANGID_WAIT_MESSAGE_GET_REMOTE_IMAGE));
                helper.Show();

                MyBackgroundWorker bw = new MyBackgroundWorker();
                bw.DoWork += new DoWorkEventHandler(bw_DoWork);
                bwA.Url = url;
                bwA.Thumbnail = thumbnail;
                bwA.Infrastructure = infrastructure;
                bw.WorkerReportsProgress = true;
                bw.ProgressChanged += new ProgressChangedEventHandler(bw_ProgressChanged);
                bw.Tag = helper;
                bw.RunWorkerAsync(bwA);
                while (bw.IsBusy)
                {
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                imageWidth = bwA.ImageWidth;
                imageHeight = bwA.ImageHeight;
                imageSize = bwA.ImageSize;
                // Holds the downloaded bytes when the download succeeded, even if the result is 2.
                originalImage = bwA.OriginalImage;
            }
            return bwA.Result;
        }


        /// <summary>
        /// Requires every worker that reports progress to have its Tag set to a WaitFormHelper, and
        /// its UserState to be the label text.
        /// </summary>
        static void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            (((MyBackgroundWorker)sender).Tag as WaitFormHelper).SetInfoLabel(e.UserState as string);
        }

        /// <summary>
        /// The argument must be a BackgroundWorkerArgument; the results go back through that same
        /// object, not through e.Result.
        /// </summary>
        static void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorkerArgument data = e.Argument as BackgroundWorkerArgument;

            // scale factor 0 can't be processed
            if (data.ScaleFactor <= 0.0f)
                data.ScaleFactor = 1f;

            int imgWidth, imgHeight, imgSize;
            byte[] origImage;
            // The result code from CreateThumbnailFromURLEx is stored as is, so 0 means success on
            // this path.
            data.Result = CreateThumbnailFromURLEx(sender as MyBackgroundWorker, data.Url, data.Thumbnail, data.Infrastructure,
                data.ScaleFactor, out imgWidth, out imgHeight, out imgSize, out origImage);
            data.ImageSize = imgSize;
            data.ImageWidth = imgWidth;
            data.ImageHeight = imgHeight;
            data.OriginalImage = origImage;
        }

        /// <summary>
        /// Chooses the max-size path when MaxSize has a value and the scale path otherwise, turning
        /// the bool into 1 for success and 0 for failure.
        /// </summary>
        static void bw_DoWork2(object sender, DoWorkEventArgs e)
        {
            BackgroundWorkerArgument data = e.Argument as BackgroundWorkerArgument;

            int imgWidth, imgHeight, imgSize;
            if (data.MaxSize.HasValue)
            {
                data.Result = (short)(CreateThumbnailFromFileEx2(data.Url, data.Thumbnail, data.Infrastructure, data.MaxSize.Value,
                    data.AskForResize, out imgWidth, out imgHeight, out imgSize) ? 1 : 0);
            }
            else
                data.Result = (short)(CreateThumbnailFromFileEx(data.Url, data.Thumbnail, data.Infrastructure, data.ScaleFactor,
                    out imgWidth, out imgHeight, out imgSize) ? 1 : 0);
            // Copies the out values only when neither helper throws; an exception from opening the
            // file or decoding skips these assignments.
            data.ImageSize = imgSize;
            data.ImageWidth = imgWidth;
            data.ImageHeight = imgHeight;
        }

        /// <summary>
        /// Handles URL image downloads for GetImageFromUrl, storing the code from
        /// GetImageFromURLEx, where 1 means success, and the decoded image.
        /// </summary>
        static void bw_DoWork3(object sender, DoWorkEventArgs e)
        {
            BackgroundWorkerArgument data = e.Argument as BackgroundWorkerArgument;

            Image img;
            data.Result = GetImageFromURLEx(sender as MyBackgroundWorker, data.Url, data.Infrastructure, out img);
            data.Image = img;
        }

        /// <summary>
        /// Probes the URL with a ranged request and returns true only for 200 OK or 206 Partial
        /// Content.
        /// </summary>
        public static bool CheckURL(string url, DesignerInfrastructure infrastructure)
        {
            // The cast fails for schemes that WebRequest does not map to HttpWebRequest, and a
            // malformed URL also throws here; both happen before the try, so the exception reaches
            // the caller, which in the URL helpers means code 3.
            var request = (HttpWebRequest)WebRequest.Create(url);
            // Requests only bytes 0 to 1 so the check stays cheap; servers that support ranges
            // answer 206, and those that ignore ranges answer 200.
            request.AddRange(0, 1);

            HttpWebResponse response = null;
            HttpStatusCode statusCode = (HttpStatusCode)0;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
                statusCode = response.StatusCode;
                // GetResponse throws for error statuses such as 404, so only success codes reach
                // this comparison.
                return statusCode == HttpStatusCode.OK || statusCode == HttpStatusCode.PartialContent;
            }
            catch (WebException e)
            {
                if (e.Status == WebExceptionStatus.Timeout)
                {
                    StandardHTMLDialog.Show(
                        infrastructure.LanguageManager.GetString(Consts.LANGID_GENERIC_ERROR),
                        infrastructure.LanguageManager.GetString(Consts.LANGID_NO_ERROR_INFO_AFTER_TIMEOUT),
                        MessageBoxButtons.OK);
                }
                // Only timeouts show a dialog before returning false; other web errors return
                // false silently.
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Closes any response received, which also releases the connection, on both the
                // success and the exception paths.
                if (response != null)
                    response.Close();
            }
        }
        #endregion
    }

    /// <summary>
    /// Adds a Tag slot to BackgroundWorker so the event handlers can reach the WaitFormHelper
    /// through their sender argument.
    /// </summary>
    public class MyBackgroundWorker : BackgroundWorker
    {
        /// <summary>
        /// Set before RunWorkerAsync and read by bw_ProgressChanged, which casts it to
        /// WaitFormHelper.
        /// </summary>
        private object tag;
        public object Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }
    }
}
