/*
 * Owns one native hex buffer, created in the constructor and freed at most once, by Dispose or
 * else by the finalizer. Every operation reads the handle through Handle, which throws once
 * disposed, and passes it to the RFPHex_* calls of the Api member. LoadFile also records, sticky
 * across loads, whether a secure or image file has been loaded. Option access layers byte,
 * uint-array and single-uint views over a size query followed by a fetch.
 */
using System;

namespace CaltaTor.FlashProgrammer.Api
{
    public sealed class HexBuffer : ApiBase, IDisposable
    {
        /// <summary>
        /// Zero means no native buffer, both before creation and after release.
        /// </summary>
        private IntPtr _hexHandle = IntPtr.Zero;

        internal IntPtr Handle
        {
            get
            {
                // Every operation reads the handle here, so any call after Dispose throws instead
                // of passing a freed handle to native code.
                if (IsDisposed == true)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                return _hexHandle;
            }
        }

        public HexBuffer()
        {
            CreateHexBuffer();
        }

        internal void CreateHexBuffer()
        {
            _hexHandle = Api.RFPHex_Create();
            // A zero handle is reported as OutOfMemoryException, so a constructed HexBuffer always
            // holds a non-zero handle.
            if (_hexHandle == IntPtr.Zero)
            {
                throw new OutOfMemoryException();
            }
        }

        public bool IsDisposed { get; private set; } = false;

        private void ReleaseUnmanagedResources()
        {
            if (IsDisposed == false)
            {
                // IsDisposed is set before the delete, so a repeated call from Dispose or the
                // finalizer skips the release entirely.
                IsDisposed = true;

                // unmanaged resource
                if (_hexHandle != IntPtr.Zero)
                {
                    Api.RFPHex_Delete(_hexHandle);
                    _hexHandle = IntPtr.Zero;
                }
            }
        }

        public void Dispose()
        {
            ReleaseUnmanagedResources();
            // Once released, the finalizer has nothing left to do.
            GC.SuppressFinalize(this);
        }

        ~HexBuffer()
        {
            // Runs only if Dispose was not called, so the native buffer is still freed when the
            // object is collected.
            ReleaseUnmanagedResources();
        }

        /// <summary>
        /// The public setters let callers clear these flags; LoadFile only ever turns them on.
        /// </summary>
        public bool IsImageFileLoaded { get; set; } = false;

        public bool IsSecureFileLoaded { get; set; } = false;

        public void SetPassword(string password)
        {
            ApiCallAlwaysSuccess(Api.RFPHex_SetPassword(Handle, password, 0), "SetPassword");
        }

        public void SetSecureLoaderPassword(int size, byte[] psw1, byte[] psw2)
        {
            ApiCallAlwaysSuccess(Api.RFPHex_SetSecureLoaderPassword(Handle, size, psw1, psw2), "SetSecureLoaderPassword");
        }

        public bool LoadFile(string filepath, uint offset, FileFlags flags = FileFlags.None)
        {
            // The type check runs only after a successful load; GetFileType reads the file again
            // and can throw RfpException even though the load succeeded.
            bool result =  ApiCallResult(Api.RFPHex_LoadFileOffset(Handle, filepath, offset, (uint)flags), "LoadFile");
            if (result == true)
            {
                FileType fileType = RfpFile.GetFileType(filepath);
                // Each flag is sticky: a secure file followed by an image file leaves both true.
                if (IsSecureFileLoaded == false)
                {
                    IsSecureFileLoaded = fileType.IsSecureFileType();
                }
                if (IsImageFileLoaded == false)
                {
                    IsImageFileLoaded = fileType.IsImageFileType();
                }
            }
            return result;
        }

        public bool LoadBinary(string filepath, uint addr, FileFlags flags = FileFlags.None)
        {
            // Unlike LoadFile, a binary load leaves IsImageFileLoaded and IsSecureFileLoaded
            // unchanged.
            return ApiCallResult(Api.RFPHex_LoadBinary(Handle, addr, filepath, (uint)flags), "LoadBinary");
        }

        public bool LoadKey(string filepath, OptionDataType type)
        {
            return ApiCallResult(Api.RFPHex_LoadKey(Handle, type, filepath, 0), "LoadKey");
        }

        public bool LoadUserKey(string filepath, uint type)
        {
            return ApiCallResult(Api.RFPHex_LoadUserKey(Handle, type, filepath, 0), "LoadUserKey");
        }

        public bool SaveFile(string filepath, FileType type, SaveFileFlags flags = SaveFileFlags.None)
        {
            return ApiCallResult(Api.RFPHex_SaveFile(Handle, filepath, (uint)type, (uint)flags), "SaveFile");
        }

        public bool SaveBinary(string filepath, uint addr, int size, FileFlags flags = FileFlags.None)
        {
            return ApiCallResult(Api.RFPHex_SaveBinary(Handle, filepath, addr, size, (uint)flags), "SaveBinary");
        }

        public void Write(uint address, byte[] data)
        {
            // The length comes from data itself, and Overwrite lets the bytes replace existing
            // buffer contents; a null data throws NullReferenceException before the native call.
            ApiCallAlwaysSuccess(Api.RFPHex_SetData(Handle, address, data.Length, data, (uint)FileFlags.Overwrite), "Write");
        }

        public void WriteUInt(uint address, uint data, bool isBigEndian = false)
        {
            Write(address, RfpConvert.UIntToByte(data, isBigEndian));
        }

        public byte[] Read(uint address, int size, GetDataFlags flags = GetDataFlags.None)
        {
            // The array is exactly size bytes, the count the native call is asked to fill; a
            // negative size throws OverflowException here.
            byte[] data = new byte[size];
            ApiCallAlwaysSuccess(Api.RFPHex_GetData(Handle, address, size, data, (uint)flags), "Read");
            return data;
        }

        public uint ReadUInt(uint address, bool isBigEndian = false, GetDataFlags flags = GetDataFlags.None)
        {
            // Always reads 4 bytes and decodes them from offset 0 in the chosen byte order.
            return RfpConvert.ByteToUInt(Read(address, 4, flags), isBigEndian, 0);
        }

        public void SetOption(OptionDataType type, byte[] val)
        {
            ApiCallAlwaysSuccess(Api.RFPHex_SetOption(Handle, type, val.Length, val), "SetOption");
        }

        public void SetOption(OptionDataType type, uint val)
        {
            // Encodes little-endian before delegating to the byte-array overload.
            SetOption(type, RfpConvert.UIntToByte(val, false));
        }

        public bool GetOption(OptionDataType type, out byte[] val)
        {
            // Two steps: the size query sizes the buffer, then the data is read into it. A size of
            // 0 means the option is absent, giving an empty array and false.
            int size = Api.RFPHex_GetOptionSize(Handle, type);
            if (size == 0)
            {
                val = new byte[0];
                return false;
            }
            val = new byte[size];
            ApiCallAlwaysSuccess(Api.RFPHex_GetOption(Handle, type, size, val), "GetOption");
            return true;
        }

        public bool GetOption(OptionDataType type, out uint[] val)
        {
            if (GetOption(type, out byte[] data))
            {
                // Accepted only when the bytes split into whole 4-byte words: 8 bytes give two
                // uints, while 6 bytes fall through to an empty array and false.
                if (data.Length % 4 == 0)
                {
                    val = RfpConvert.ByteToUIntArray(data, false);
                    return true;
                }
            }

            val = new uint[0];
            return false;
        }

        public bool GetOption(OptionDataType type, out uint val)
        {
            val = 0;
            if (GetOption(type, out uint[] data) == false)
            {
                return false;
            }
            // Requires exactly one word, so a 0- or 8-byte option returns false with val left at
            // 0.
            if (data.Length != 1)
            {
                return false;
            }
            val = data[0];
            return true;
        }

        public bool HasOption(OptionDataType type)
        {
            // Uses the size query alone and never reads the option data.
            return Api.RFPHex_GetOptionSize(Handle, type) > 0;
        }
    }
}
