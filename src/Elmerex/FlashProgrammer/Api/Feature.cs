/*
 * Reports library-wide facts through a static ApiBase instance held in Base. It lists the
 * communication tools that match the library's build type and formats the library version as a
 * string.
 */
using System.Collections.Generic;

namespace Elmerex.FlashProgrammer.Api
{
    public static class Feature
    {
        #region public methods

        public static IEnumerable<CommType> SupportedTools
        {
            get
            {
                // A build type of 0 yields seven tools.
                if (Base.Api.RFP_GetBuildType() == 0)
                {
                    return new List<CommType>
                    {
                        CommType.ComPort,
                        CommType.E1,
                        CommType.E20,
                        CommType.E2,
                        CommType.E2L,
                        CommType.Usb,
                        CommType.JLink
                    };
                }
                else
                {
                    // Any nonzero build type yields this four-tool subset.
                    return new List<CommType>
                    {
                        CommType.ComPort,
                        CommType.E2,
                        CommType.E2L,
                        CommType.JLink
                    };
                }
            }
        }

        public static string GetVersion()
        {
            // The raw version number from the library is turned into text by RfpConvert.
            return RfpConvert.UIntToVersionString(Base.Api.RFP_GetVersion());
        }

        #endregion

        /// <summary>
        /// Every Feature member shares this one instance, created by the static field initializer.
        /// </summary>
        internal static ApiBase Base = new ApiBase();
    }
}
