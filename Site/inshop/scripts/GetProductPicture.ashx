<%@ WebHandler Language="C#" Class="GetProductPicture" %>
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Web;
using Quaretix.InShop.DatabaseLayer;
using Quaretix.InShop.Misc.Configuration;
using Quaretix.InShop.Modules.Watermarking;

/// <summary>
/// Serves a product picture with the watermark of its size (the PhysicalFiles micromodule rewrites
/// catalogue/products/{pictures,thumbs,middlepictures}/ and files/ pictures here):
/// name (file name, or path under files/ without the size folder), thumb=1, middlepicture=1, asfile=1.
/// </summary>
public class GetProductPicture : IHttpHandler
{
	public bool IsReusable
	{
		get { return true; }
	}

	public void ProcessRequest(HttpContext context)
	{
		string name = context.Request.QueryString["name"];
		bool thumb = context.Request.QueryString["thumb"] == "1";
		bool middle = context.Request.QueryString["middlepicture"] == "1";
		bool asFile = context.Request.QueryString["asfile"] == "1";

		string file = null;
		if (!string.IsNullOrEmpty(name) && name.IndexOf("..") < 0 && !Path.IsPathRooted(name))
		{
			if (asFile)
			{
				string dir = Path.GetDirectoryName(name);
				string fileName = Path.GetFileName(name);
				string[] sizeFolders = thumb ? new string[] { "thumbs", "thumb" } : middle ? new string[] { "middlepictures", "middle" } : new string[] { "" };
				foreach (string sizeFolder in sizeFolders)
				{
					string candidate = context.Server.MapPath("~/files/" + Path.Combine(Path.Combine(dir, sizeFolder), fileName).Replace('\\', '/'));
					if (File.Exists(candidate))
					{
						file = candidate;
						break;
					}
				}
			}
			else
			{
				string candidate = context.Server.MapPath("~/catalogue/products/" + (thumb ? "thumbs" : middle ? "middlepictures" : "pictures") + "/" + name);
				if (File.Exists(candidate)) file = candidate;
			}
		}
		if (file == null)
		{
			context.Response.StatusCode = 404;
			return;
		}

		ImageFormat format = ImageFormat.Jpeg;
		string contentType = "image/jpeg";
		switch (Path.GetExtension(file).ToLower())
		{
			case ".png": format = ImageFormat.Png; contentType = "image/png"; break;
			case ".gif": format = ImageFormat.Gif; contentType = "image/gif"; break;
		}
		context.Response.ContentType = contentType;

		AllWatermarkingSettings settings = new AllWatermarkingSettings();
		ConfigManager config = context.Application["objectConfigManager"] as ConfigManager;
		if (config == null)
		{
			config = new ConfigManager();
			config.LoadConfig(Path.Combine(context.Request.PhysicalApplicationPath, "bin\\config\\config.xml"));
		}
		using (DBEngine db = new DBEngine(config.ReadValue("Shop.DatabaseLayer", "SqlConnectionString")))
			settings.Load(db);

		using (Bitmap picture = new Bitmap(file))
		{
			WatermarkSetting setting = thumb ? settings.ThumbSetting : middle ? settings.MiddlePictureSetting : settings.PictureSetting;
			if (settings.UseSmallSetting && picture.Width <= settings.SmallPictureWidth)
				setting = settings.SmallSetting;
			if (!settings.Enabled || !setting.Enabled)
			{
				context.Response.TransmitFile(file);
				return;
			}
			Watermark watermark = new Watermark();
			watermark.SetOptions(setting, context.Request.Url.Host);
			using (Bitmap result = watermark.GetImage(picture))
			using (MemoryStream output = new MemoryStream())
			{
				result.Save(output, format);
				output.WriteTo(context.Response.OutputStream);
			}
		}
	}
}
