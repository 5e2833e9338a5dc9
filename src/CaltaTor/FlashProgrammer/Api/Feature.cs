/*
 * Reports facts about the loaded flash programmer library through one shared ApiBase instance:
 * which communication tool kinds it supports, chosen from the build type the library reports, and
 * its version formatted as a string.
 */
namespace CaltaTor.FlashProgrammer.Api
{
    public static class Feature
    {
        internal static ApiBase Base = new ApiBase();

        public static IEnumerable<CommType> SupportedTools
        {
            get
            {
                // Each read queries the library again and returns a new list. Build type zero
                // yields seven kinds, and any other value yields ComPort, E2, E2L and JLink only.
                if (Base.Api.RFP_GetBuildType() == 0u)
                {
                    return new List<CommType>() {
                        CommType.ComPort,
                        CommType.E1,
                        CommType.E20,
                        CommType.E2,
                        CommType.E2L,
                        CommType.Usb,
                        CommType.JLink };
                }
                else
                {
                    return new List<CommType>
                    {
                        CommType.ComPort,
                        CommType.E2,
                        CommType.E2L,
                        CommType.JLink };
                }
            }
        }

        public static string GetVersion()
        {
            return RfpConvert.UIntToVersionString(Base.Api.RFP_GetVersion());
        }
    }
}
