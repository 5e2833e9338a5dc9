/*
 * Queries a file on disk through path-only native calls that need no hex buffer or device session.
 * Both helpers share one ApiBase instance, and on any non-success code they throw RfpException
 * carrying the English last-error text.
 */
namespace CaltaTor.FlashProgrammer.Api
{
    public static class RfpFile
    {
        internal static ApiBase Base = new();

        public struct FileInfo
        {
            public uint Size;
            public uint Crc;
        }

        public static FileType GetFileType(string filepath)
        {
            var errorCode = Base.Api.RFPHex_CheckFileType(filepath, out uint type);
            if (errorCode != ApiErrorCode.Success)
            {
                throw new RfpException(errorCode, Base.GetLastErrorString(LangType.English));
            }
            return (FileType)type;
        }

        public static FileInfo GetFileInfo(string filepath)
        {
            var errorCode = Base.Api.RFPHex_GetFileInfo(filepath, out uint size, out uint crc);
            if (errorCode != ApiErrorCode.Success)
            {
                throw new RfpException(errorCode, Base.GetLastErrorString(LangType.English));
            }
            return new FileInfo() { Size = size, Crc = crc };
        }

    }
}
