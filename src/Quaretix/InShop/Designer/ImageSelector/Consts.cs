/*
 * Constant keys, each prefixed with "ImageSelector.", for the image selector's wait messages
 * (processing or loading a local image, checking a URL, getting a remote image) and its two error
 * texts. Being const, their values are compiled into each place that uses them.
 */
namespace Quaretix.InShop.Designer.ImageSelector
{
    /// <summary>
    /// Keys of the image selector's texts in the language packs.
    /// </summary>
    internal static class Consts
    {
        internal const string LANGID_WAIT_MESSAGE_PROCESS_LOCAL_IMAGE = "ImageSelector.WaitMessageProcessLocalImage";
        internal const string LANGID_WAIT_MESSAGE_LOAD_LOCAL_IMAGE = "ImageSelector.WaitMessageLoadLocalImage";
        internal const string LANGID_WAIT_MESSAGE_CHECK_URL = "ImageSelector.WaitMessageCheckUrl";
        internal const string LANGID_WAIT_MESSAGE_GET_REMOTE_IMAGE = "ImageSelector.WaitMessageGetRemoteImage";
        internal const string LANGID_GENERIC_ERROR = "ImageSelector.GenericError";
        internal const string LANGID_NO_ERROR_INFO_AFTER_TIMEOUT = "ImageSelector.NoErrorInfoAfterTimeout";
    }
}
