using System;

namespace NorteMex
{
	/// <summary>
	/// Summary description for GetXCaptionEventArgs.
	/// </summary>
	public class GetXCaptionEventArgs : EventArgs
	{
        /// <summary>
        /// Public fields, so a handler can replace the caption and the raiser reads it back after
        /// the event.
        /// </summary>
        public string fieldName;
        
        public string caption;
    
		/// <summary>
		/// Initializes a new instance of the GetXCaptionEventArgs class.
		/// </summary>
		public GetXCaptionEventArgs(string aField, string aValue)
		{
            fieldName = aField;
            caption = aValue;
		}
	}
}
