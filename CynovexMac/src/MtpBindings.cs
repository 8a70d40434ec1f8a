/*
 * Declares C entry points resolved from native code linked into the app's own binary
 * ("__Internal"), all using the cdecl convention, for a device reached through MTP. They cover
 * choosing and releasing a device, listing, sending and deleting files, and reading sizes and
 * identifiers. Every member is static except an empty constructor. Two helpers sit over the raw
 * calls: GetStorageID manages an unmanaged buffer, and GetFitFiles returns a new empty list.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using Cynovex;
using System.Collections.Generic;

namespace CynoVex.Mac
{
    public class MtpBindings
    {
        /// <summary>
        /// argv is marshalled as an array of C strings, and argc, parameter 0, gives its length, as
        /// in a command-line main.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int gettimexfile_command(int argc, [MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.LPStr, SizeParamIndex = 0)] String[] argv);
        
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl)]
        public static extern int getIDForFile(string to);

        /// <summary>
        /// The int[] is passed as a pointer to its first element, so the caller must size the array
        /// for whatever the native side writes.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int getFitFilesIds(int[] arr);

        /// <summary>
        /// The StringBuilder is passed as a writable character buffer sized from its capacity, so
        /// set the capacity before calling.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int getFileName(StringBuilder buffer, int fileid);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int sendtimexfile_function(string from,string to);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int getFilesList();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int getDevice(string devid);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int LetGoDevice();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt64 getFreesize();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt64 getMaxSize();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int getSerialNumber();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern UInt32 getBusNumber();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int getDevNum();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int deleteMtpFile(string to_path);

        /// <summary>
        /// Takes a buffer allocated by the caller; GetStorageID below passes a 6-byte one.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int getStorageID(IntPtr value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int getDeviceById(string devid);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int deleteFitFileByName(string name);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int isDeviceByIdConnected(string devid);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int getNumberOfDevices();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int getDeviceInfoAtIndex(int index, string devid);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern void LibMTPInit();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        public static extern int LetGoDeviceWithReset();

        /// <summary>
        /// A single static lock object shared by all users of the class; none of the methods here
        /// lock on it.
        /// </summary>
        public static Object locker = new Object();
        /// <summary>
        /// Mirrors a native struct: an unsigned id followed by a char* name, marshalled as an ANSI
        /// C string.
        /// </summary>
        public struct LIBMTP_folder_struct
        {
            public uint item_id;
            [MarshalAs(UnmanagedType.LPStr)]
            public string name;
        }

        public MtpBindings()
        {
        }

        /// <summary>
        /// Returns a new empty list on every call without any native call.
        /// </summary>
        public static List<FitFile> GetFitFiles()
        {
            return new List<FitFile>();
        }

        /// <summary>
        /// Allocates 6 unmanaged bytes for the native call to fill. A positive result copies all
        /// six bytes and decodes them as UTF-8, keeping any zero bytes as NUL characters. A zero or
        /// negative result gives an empty string.
        /// </summary>
        public static string GetStorageID()
        {
            IntPtr id = Marshal.AllocHGlobal(6);

            // Buffer is freed on both paths.
            if (getStorageID(id) >0  )
            {
                Byte[] result = new byte[6];
                Marshal.Copy(id, result, 0, 6);

                Marshal.FreeHGlobal(id);
                return System.Text.Encoding.UTF8.GetString(result);
            }
            Marshal.FreeHGlobal(id);
            return "";
        }

    }
}
