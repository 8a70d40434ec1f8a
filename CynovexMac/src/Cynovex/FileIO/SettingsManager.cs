/*
 * Loads, holds and saves a Settings value as raw bytes laid out the way Settings marshals. A
 * caller sets the file name first. SettingsLoadFromFile or SettingsLoadFromByteArray then turns
 * bytes into the settings field through ByteToType, and the Versiondot properties read and write
 * fields of that value. SettingsWriteToFile marshals the value back with StructToByteArray and
 * writes it over the start of the same file. The auto-properties such as AutoLapTime sit apart
 * from that value and are never written out. BitFieldLength is a field attribute that carries one
 * bit count.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Cynovex.FileIO
{
    [System.AttributeUsageAttribute(( AttributeTargets.Field), AllowMultiple = false)]
    sealed class BitFieldLength : System.Attribute
    {
        /// <summary>
        /// Bit count given to the constructor and exposed read-only through Length.
        /// </summary>
        uint length;

        public BitFieldLength(uint length)
        {
            this.length = length;
        }

        public uint Length { get { return length; } }
    }


	public class SettingsManager : ISettingsManager
	{
		/// <summary>
		/// Current settings; the Versiondot properties and StructToByteArray read it, and each load
		/// replaces it whole.
		/// </summary>
		Settings settings;        
	    /// <summary>
	    /// Holds a reader only while SettingsLoadFromFile runs and is set back to null after the
	    /// read.
	    /// </summary>
	    BinaryReader br;
        /// <summary>
        /// Path used by getFileByteArray, SettingsLoadFromFile and SettingsWriteToFile, so
        /// setFileName must be called before any of them.
        /// </summary>
        string fileName;


		public SettingsManager ()
		{
				
		}

        public Settings Settings

        {
            get { return settings; }
            set
            {

                settings = value;
            }
        }
		/// <summary>
		/// These auto-properties live only on this object; StructToByteArray serializes settings
		/// alone, so their values never reach the file.
		/// </summary>
		public uint AutoLapTime { get; set; }
        public uint AutoLapDistance { get; set; }
		public uint UserInfoHeight { get; set; }
		public uint UserInfoWeight { get; set; }

        /// <summary>
        /// Same value as Settings but typed as object; the setter's cast throws when given a value
        /// of another type.
        /// </summary>
        public object OldSettings {
            get { return settings; }
            set { settings = (Settings)value; }
        }
		public byte UserInfoSex { get; set; }

		public byte GPS { get; set; }

		public byte AutoStopResume { get; set; }

        public uint Versiondotfirmwaredotmajor
        {
            get
            {
                return settings.versiondotfirmwaredotmajor;
            }

            set
            {
                settings.versiondotfirmwaredotmajor = value;
            }
        }

        public uint Versiondotfirmwaredotminor
        {
            get
            {
                return settings.versiondotfirmwaredotminor;
            }

            set
            {
                settings.versiondotfirmwaredotminor = value;
            }
        }

        public uint Versiondotfirmwaredotbuild
        {
            get
            {
                return settings.versiondotfirmwaredotbuild;
            }

            set
            {
                settings.versiondotfirmwaredotbuild = value;
            }
        }

        public byte Versiondotfirmwaredottype
        {
            get
            {
                return settings.versiondotfirmwaredottype;
            }

            set
            {
                settings.versiondotfirmwaredottype = value;
            }
        }

        /*--------- Getter/ Setter functions for data retrieval and storage ---------*/
        public void setFileName(String filename )
        {
            this.fileName = filename;
        }

	    public Byte[] getFileByteArray()
	    {
            return System.IO.File.ReadAllBytes(this.fileName);
	    }

        /// <summary>
        /// Copies the first Marshal.SizeOf(T) bytes into a new T, pinning the array so the garbage
        /// collector cannot move it while PtrToStructure reads it; longer arrays pass and their
        /// extra bytes are ignored.
        /// </summary>
        public static T ByteToType<T>(byte[] bytes)
        {
            GCHandle pinnedHandle;
            T data;
            if (bytes == null)
                throw new ArgumentNullException("bytes");
            // Example: if T marshals to 20 bytes, a 19-byte array fails here while a 25-byte one
            // passes.
            if (bytes.Length < Marshal.SizeOf(typeof(T)))
                throw new ArgumentException("Byte array is shorter than the structure size.", "bytes");
            pinnedHandle = GCHandle.Alloc(bytes, GCHandleType.Pinned);

            data = (T)Marshal.PtrToStructure(pinnedHandle.AddrOfPinnedObject(), typeof(T));

            pinnedHandle.Free();

            return data;
        }

        public void SettingsLoadFromFile()
        {
            try
            {
                // FileNotFoundException and DirectoryNotFoundException derive from IOException, so
                // a missing file lands in the catch below; other exceptions such as
                // UnauthorizedAccessException propagate.
                this.br = new BinaryReader(new FileStream(this.fileName, FileMode.Open));
            }
            catch (IOException ioe)
            {
                Console.WriteLine(ioe.Message + "\n Cannot open file.");
                // Returning here leaves settings as it was before the call.
                return;
            }

            byte[] filedata;
            // ReadBytes returns fewer bytes than asked when the file is shorter, and bytes past
            // the structure size are never read.
            filedata = br.ReadBytes(Marshal.SizeOf(typeof(Settings)));

            // Closed before the bytes are read into the settings, which throws for a short file.
            this.br.Close();
            this.br = null;            

            this.settings = ByteToType<Settings>(filedata);
        }

        /// <summary>
        /// Same conversion as the file load, but on bytes the caller already holds, for example
        /// from getFileByteArray.
        /// </summary>
        public void SettingsLoadFromByteArray(Byte[] filedata)
        {           
            this.settings = ByteToType<Settings>(filedata);
        }

        public Boolean SettingsWriteToFile()
        {
            try
            {
                byte[] bytes = this.StructToByteArray();
                using BinaryWriter b = new BinaryWriter(new FileStream(this.fileName, FileMode.Open));

                b.Write(bytes);
                b.Close();

                return true;
            }
            catch (Exception exc)
            {
                throw exc;
            }           
        }

        private byte[] StructToByteArray()
        {
            try
            {
                // Sized to the marshalled size of Settings, the same count SettingsLoadFromFile
                // reads, so a saved file loads back.
                byte[] bytes = new byte[Marshal.SizeOf<Settings>(this.settings)];

                GCHandle pinnedHandle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
                // false because the fresh buffer holds no earlier structure whose contents would
                // need freeing.
                Marshal.StructureToPtr(this.settings, pinnedHandle.AddrOfPinnedObject(), false);
                pinnedHandle.Free();

                return bytes;
            }
            catch(Exception exc)
            {
                throw exc;
            }
                        
        }
    }
}
