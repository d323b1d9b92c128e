using System.Web;

namespace Quaretix.InShop.Modules.UrlRewriteMicropipeline {
	/// <summary>
	/// Kontext jednoho požadavku HTTP zpracovávaného Mikropipeline.
	/// </summary>
	internal class PipelineContext {
		private readonly HttpRequest _Request;
		private readonly MicropipelineHeadersHelper _Headers;
		private readonly MicroContext _RequestContext;
		
		public readonly string OriginalUrl;
		public readonly bool OriginalUrlNotInHeaders;

		public readonly bool WasRewritten;

		private MicroContextExtendData _MicroContextExtendData = null;


		public PipelineContext(HttpRequest HttpRequest) {
			_Request = HttpRequest;

			_Headers = new MicropipelineHeadersHelper(_Request.Headers);

			OriginalUrl = _Headers.OriginalUrl;
			// When the OriginalUrl header is absent this is the first pass. The URL of the current
			// request becomes the original one.
			if (string.IsNullOrEmpty(OriginalUrl)) {
				OriginalUrl = _Request.Url.OriginalString;
				OriginalUrlNotInHeaders = true;
			}
			else {
				//Není vhodné nastavit WasRewritten jako WasRewritten = !string.IsNullOrEmpty(OriginalUrl);
				//protože pak při OriginalUrlNotInHeaders když není v headers, je při druhém průchodu WasRewritten == false!
				WasRewritten = true;
			}

			_RequestContext = new MicroContext(_Request);
		}

		/// <summary>
		/// Hlavičky, které jsou sdíleny mezi vypínáním a zapínáním aplikace a zachovávají stav Mikropipeline mezi AppDomains
		/// </summary>
		public MicropipelineHeadersHelper Headers {
			get {
				return _Headers;
			}
		}

		/// <summary>
		/// Requets context sdílen Mikromoduly po celou dobu zpracování požadavku.
		/// </summary>
		public MicroContext RequestContext {
			get {
				return _RequestContext;
			}
		}

		/// <summary>
		/// Created on first use, because building it reads the whole request body.
		/// </summary>
		public MicroContextExtendData RequestContextExtendData {
			get {
				if (_MicroContextExtendData == null) {
					_MicroContextExtendData = new MicroContextExtendData(_Request);
				}
				return _MicroContextExtendData;
			}
		}
	}
}
