using System;

namespace NorteMex
{
    /// <summary>
    /// Summary description for ViewEventArgs
    /// </summary>
    public class ViewEventArgs : EventArgs
    {
        #region Variables
        /// <summary>
        /// Values are fixed by the constructor; handlers can read the visible range but not change
        /// it.
        /// </summary>
        private int viewIndex;
        private int viewLength;
        #endregion
        #region Constructor and Destructor
        /// <summary>
        /// Initializes a new instance of the ViewEventArgs class
        /// </summary>
        public ViewEventArgs(int viewIndex, int viewLength)
        {
            // lets properties for event be read only
            this.viewIndex = viewIndex;
            // No range check is made, so handlers get the index and length exactly as raised.
            this.viewLength = viewLength;
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets the ViewIndex property.
        /// </summary>
        public int ViewIndex
        {
            get
            {
                return viewIndex;
            }
        }
        /// <summary>
        /// Gets the ViewLength property.
        /// </summary>
        public int ViewLength
        {
            get
            {
                return viewLength;
            }
        }

        #endregion
    }
}
