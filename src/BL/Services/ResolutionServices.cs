/*
 * Reads enabled and all resolutions from the Dal singleton and writes an edited list back one item
 * at a time.
 */
using System.Collections;
using System.Collections.Generic;

namespace BrineTor.BL.Services
{
    using BrineTor.Data;

    internal static class ResolutionServices
    {
        public static IList<string> GetEnabledResolutions()
        {
            return Dal.GetInstance.GetEnabledResolutions();
        }

        public static IList GetResolutions()
        {
            return Dal.GetInstance.GetResolutions();
        }

        public static void UpdateResolutions(IList resolutions)
        {
            // Each element is cast to Resolution, so an element of another type throws partway
            // through, after the earlier items have been saved.
            foreach (Resolution resolution in resolutions)
            {
                Dal.GetInstance.UpdateResolution(resolution);
            }
        }
    }
}
