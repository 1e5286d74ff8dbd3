using System.Collections;
using System.Collections.Generic;

namespace BrineTor.BL.Services
{
    using BrineTor.Data;

    internal static class ResolutionServices
    {
        /// <summary>
        /// Thin passthroughs to the Dal singleton for screen resolutions.
        /// </summary>
        public static IList<string> GetEnabledResolutions()
        {
            var result = Dal.GetInstance.GetEnabledResolutions();
            return result;
        }

        public static IList GetResolutions()
        {
            var result = Dal.GetInstance.GetResolutions();
            return result;
        }

        public static void UpdateResolutions(IList resolutions)
        {
            // Every element must be a Resolution, or the cast throws partway, leaving earlier
            // updates applied.
            foreach (Resolution resolution in resolutions)
            {
                Dal.GetInstance.UpdateResolution(resolution);
            }
        }
    }
}
