using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    ///  Arguments passed in a failed to load ad event.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string Message { get; set; }
    }
}
