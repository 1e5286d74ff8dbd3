namespace BrineTor.BL.Providers
{
    using System.Collections.Generic;

    /// <summary>
    /// A wallpaper site that pictures are downloaded from.
    /// </summary>
    internal interface IProvider
    {
        /// <summary>
        /// Saves the site's new pictures of the given resolutions into folder and returns the
        /// files saved.
        /// </summary>
        IList<string> Download(IList<string> resolutions, string folder);
    }
}
