/*
 * Implements IFileManager for the Mac app. It reads and writes local files under the app's
 * Cynovex/Documents folder and moves files to and from a connected watch through the native
 * MtpBindings calls. Reads from the watch go through ReadFileFromMTP, which copies a device file
 * into the TempMTP folder and returns its bytes; the settings and device-id lookups build on it.
 * Sends go through TransferFileToMTP and WatchFirmwareUpdate, and the latter reports its outcome
 * as MvvmCross messages. Two static flags shared by all instances, readingfile and
 * transferingfile, keep ReadFileFromMTP and TransferFileToMTP to one call at a time. The second
 * namespace declares byte enums and flag constants.
 */
using System;
using Cynovex;
using Cynovex.Code.Model.ServiceAccessLayer;
using System.IO;
using Foundation;
using System.Collections.Generic;
using Cynovex.Code.Model.DataLayer;
using MvvmCross.Platform;
using System.Threading.Tasks;
using MvvmCross.Plugins.Messenger;
using Cynovex.Code.Messages;
using Cynovex.DataAccessLayer;
using System.Linq;

namespace CynoVex.Mac.Code.Utility
{
    internal class FileManager : IFileManager
    {
        /// <summary>
        /// Shared by all instances. TransferFileToMTP spins while it is true, then holds it true
        /// only around its sendtimexfile_function call, clearing it after that call or in the
        /// catch.
        /// </summary>
        public static bool transferingfile;
        /// <summary>
        /// Volatile so the spin in ReadFileFromMTP sees a clear made by another thread. It is set
        /// under readingfileGate and cleared, without the gate, once the read ends.
        /// </summary>
        public static volatile bool readingfile;
        /// <summary>
        /// Guards only the wait-and-set of readingfile; the MTP read itself runs outside this lock.
        /// </summary>
        private static readonly object readingfileGate = new object();
		/// <summary>
		/// Backing store for Mtptransaction; nothing in this class reads it besides that property.
		/// </summary>
		private bool mtptransaction;

        /// <summary>
        /// Returns eLTO_INTEGRITY_OK for every input; none of the arguments are read.
        /// </summary>
        public etGlLtoIntegrityCheckStatus ValidateFile(byte LogEnabled, string LtoDir, string LtoFileName)
        {
            return etGlLtoIntegrityCheckStatus.eLTO_INTEGRITY_OK;
        }
   
        /// <summary>
        /// Writes data to destPath, creating the file or truncating an existing one
        /// (FileMode.Create). Null data still returns true and leaves an empty file. Any exception,
        /// such as a missing folder, is logged and gives false.
        /// </summary>
        public bool SaveDataToFile(string destPath, byte[] data)
        {

            try
            {
                // The using disposes the stream on every path, including the early return inside
                // it.
                using (var file = new FileStream(destPath, FileMode.Create, FileAccess.Write))
                    if (file != null)
                    {
                        if (data == null)
                        {
                            Mvx.Resolve<ILoggerService>().Debug(string.Format("FileManger/SaveDataToFile, data is null"));
                        }
                        else
                        {
                            Mvx.Resolve<ILoggerService>().Debug(string.Format("FileManger/SaveDataToFile, data: {0}", data?.Length));
                        }


                        if (data != null)
                        {
                            file.Write(data, 0, data.Length);

                        }
                        file.Close();

                        return true;
                    }
            }
            catch (Exception exp)
            {
				Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+exp.StackTrace +exp.ToString());
                Console.WriteLine(exp.Message + " filepath :" + destPath);
               
                return false;
            }

            return false;
        }
        /// <summary>
        /// Returns the whole file, or null when the file is missing or can't be read. Opening the
        /// stream first makes those cases throw into the catch. File.ReadAllBytes never returns
        /// null, so the null check passes for any file that is read.
        /// </summary>
        public byte[] ReadAllDataFromFile(string filePath)
        {
            try
            {
                using FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read);
                byte[] b = File.ReadAllBytes(filePath);
                if (b != null)
                    return b;

            }
            catch (Exception exp)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+exp.StackTrace +exp.ToString());
                Console.WriteLine(exp.Message + " filepath :" + filePath);
                return null;
            }

            return null;
        }

        /// <summary>
        /// Resolves to Cynovex/Documents under AppDelegate.ApplicationPAth and creates it on each
        /// get if it is missing. It is the source folder for TransferFileToMTP and
        /// WatchFirmwareUpdate, and the parent of MTPDirectory.
        /// </summary>
        public string ApplicationDirectory
        {
            get
            {
                var dirs = NSFileManager.DefaultManager.GetUrls(NSSearchPathDirectory.DocumentDirectory, NSSearchPathDomain.User);
				var directoryName = Path.Combine(AppDelegate.ApplicationPAth, "Cynovex/Documents");
				if (!Directory.Exists(directoryName))
					Directory.CreateDirectory(directoryName);
				return directoryName;
            }
        }

        /// <summary>
        /// Replaces destFileName with sourceFileName. The target is deleted first because File.Move
        /// throws when the destination exists. If the source is missing, the old target is still
        /// removed and nothing takes its place. Errors are logged, not thrown.
        /// </summary>
        public void Move(string sourceFileName, string destFileName)
        {
            try
            {

                if (File.Exists(destFileName))
                    File.Delete(destFileName);

                if (File.Exists(sourceFileName))
                    File.Move(sourceFileName, destFileName);

            }
            catch (Exception ex)
            {
				Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+ex.StackTrace +ex.ToString());
            }
        }

        /// <summary>
        /// Does nothing for a missing file. Unlike Move, exceptions from File.Delete reach the
        /// caller.
        /// </summary>
        public void Delete(string FileName)
        {
            if (File.Exists(FileName))
                File.Delete(FileName);
        }

        
       
        /// <summary>
        /// Fetches the settings file from the watch's SETTINGS folder; null when the device read
        /// fails.
        /// </summary>
        public byte[] GetSettingsFileByteArray()
        {
			return ReadFileFromMTP(WatchFolders.SETTINGS, TIConstants.SETTINGS_FILE_NAME);
        }

		/// <summary>
		/// Sends the newest firmware file from ApplicationDirectory to the watch's UPDATE target
		/// and reports the outcome through two messages. The messages carry false when the file is
		/// absent, the send returns zero or less, or anything throws. The call blocks at least 3
		/// seconds in SetRemoveNoti, plus 25 seconds after a positive send.
		/// </summary>
		public bool WatchFirmwareUpdate(string DevicePropertyID)
		{
			try
			{
				IDBManagerService _locManager = Mvx.Resolve<IDBManagerService>();
				IMvxMessenger _messenger = Mvx.Resolve<IMvxMessenger>();
				var latest = _locManager.GetLatestFirmware();
				var fileName = latest.FirmwareURI;
				// The local name is the text after the last '/', e.g. "a/b/fw.bin" gives "fw.bin".
				// With no slash, LastIndexOf is -1 and the whole URI is kept.
				var lastSlash = fileName.LastIndexOf('/');
				var firmwareFileName = fileName.Substring(lastSlash + 1);
				var srcFile = System.IO.Path.Combine(this.ApplicationDirectory, firmwareFileName);
				if (File.Exists(srcFile))
				{
					Mvx.Resolve<ILoggerService>().Debug("* MtpBindings.sendtimexfile_function(" + srcFile + ",UPDATE) from FileManager, WatchFirmwareUpdate");
					var resultb = MtpBindings.sendtimexfile_function(srcFile, "UPDATE");
					// Clears AppDelegate.disableRemove after a 3-second wait, whatever the send
					// returned.
					SetRemoveNoti(false);
					if (resultb <= 0)
					{
						_messenger.Publish<FirmwareUpdateStatusMessage>(new FirmwareUpdateStatusMessage(this, false, ""));
						_messenger.Publish<RestartedRestoreWatchMessage>(new RestartedRestoreWatchMessage(this, false, ""));
						return false;
					}
					else
					{
						// resultb is positive on this branch, so Convert.ToBoolean makes success
						// true and the messages below are published.
						bool success = Convert.ToBoolean(resultb);
						// Blocks the calling thread for 25 seconds before reporting success.
						Task.Delay(25000).Wait();
						if (success)
						{
							_messenger.Publish<RestartedRestoreWatchMessage>(new RestartedRestoreWatchMessage(this, success, ""));
							_messenger.Publish<FirmwareUpdateStatusMessage>(new FirmwareUpdateStatusMessage(this, success, ""));
						}
						return success;
					}

				}
				// Reached only when the firmware file is not in ApplicationDirectory.
				SetRemoveNoti(false);
				_messenger.Publish<RestartedRestoreWatchMessage>(new RestartedRestoreWatchMessage(this, false, ""));
				_messenger.Publish<FirmwareUpdateStatusMessage>(new FirmwareUpdateStatusMessage(this, false, ""));
				return false;
			}
			catch (Exception exp)
			{
				Mvx.Resolve<IMvxMessenger> ().Publish<RestartedRestoreWatchMessage> (new RestartedRestoreWatchMessage (this, false, ""));
				Mvx.Resolve<IMvxMessenger> ().Publish<FirmwareUpdateStatusMessage> (new FirmwareUpdateStatusMessage (this, false, ""));
				// The catch clears the flag directly, without SetRemoveNoti's 3-second wait.
				AppDelegate.disableRemove = false;
				Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+exp.StackTrace +exp.ToString());

				return false;
			}
		}

		/// <summary>
		/// Clearing the flag waits 3 seconds first and blocks the caller; setting it to true takes
		/// effect at once.
		/// </summary>
		public void SetRemoveNoti(bool disableRemove)
		{
			if (!disableRemove)
			{
				Task.Delay (3000).Wait ();
			}
			AppDelegate.disableRemove = disableRemove;
		}

        /// <summary>
        /// Lists every *.FIT file at any depth under the watch's WORKOUT folder, together with its
        /// bytes. Returns an empty list when no watch is connected or the folder is absent. An
        /// exception outside the per-file read ends the scan and returns the files gathered so far.
        /// </summary>
        public List<FitFile> GetFitFiles()
        {
            List<FitFile> m_FitFileList = new List<FitFile>();

            try
            {

                var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                    if (watch != null)
                    {
                        // The path is built with '/', and each file's parent folder name is used
                        // below as its month-year tag.
                        string WorkOut_Folder = watch.RelatedUSBPath + "/WORKOUT";
                        if (Directory.Exists(WorkOut_Folder))
                        {
                            string[] fileList = Directory.GetFiles(WorkOut_Folder, "*.FIT", SearchOption.AllDirectories);
                            foreach (string file in fileList)
                            {
                                if (file != null)
                                {
                                    FileAttributes attributes = File.GetAttributes(file);

                                    string[] splittedFileName = file.Split('/');
                                    string fileName = splittedFileName.Last();
                                    // The folder that holds the file, e.g. .../WORKOUT/X/A1.FIT
                                    // gives X.
                                    string monthYear = splittedFileName[splittedFileName.Length - 2];
                                    var _dbService = Mvx.Resolve<IDBManagerService>();
                                    var dbWatch = _dbService.GetWatchByWatchID(watch.WatchUniquID);
                                    var lstWorkout = _dbService.GetWorkoutsByName(dbWatch.LocalID, fileName);

                                    // A file is named "X-A1.FIT" unless a workout stored under the
                                    // bare name is already synced. DeleteWorkoutFileFromWatch
                                    // splits this prefix back off.
                                    if (lstWorkout.Count > 0)
                                    {
                                        if (!lstWorkout[0].IsSynced)
                                            fileName = monthYear + "-" + fileName;
                                    }
                                    else
                                    {
                                        fileName = monthYear + "-" + fileName;
                                    }

                                    FitFile _FitFile = new FitFile();

                                    try
                                    {
                                        // The entry is added only if the read succeeds; a file
                                        // that can't be read is skipped silently.
                                        _FitFile.BinaryData = File.ReadAllBytes(file);
                                        m_FitFileList.Add(_FitFile);
                                        _FitFile.FileName = fileName;

                                    }
                                    catch (Exception)
                                    {
                                    }

                                }
                            }

                        }

                    }
            }
            catch (Exception ex)
            {
				Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+ex.StackTrace +ex.ToString());
            }

            return m_FitFileList;
        }

		/// <summary>
		/// Returns the TempMTP folder under Cynovex/Documents and creates it if missing.
		/// ReadFileFromMTP downloads into it and removeTemporaryMtpFiles empties it.
		/// </summary>
		public string MTPDirectory ()
		{
			var directoryName = Path.Combine(AppDelegate.ApplicationPAth, "Cynovex/Documents/TempMTP");
			if (!Directory.Exists(directoryName))
				Directory.CreateDirectory(directoryName);
			return directoryName;
		}

		/// <summary>
		/// Sends sourceFileName from ApplicationDirectory to the watch folder destinationPath, e.g.
		/// ("A.bin", "X") sends .../Cynovex/Documents/A.bin as /X/A.bin. The whole body runs under
		/// MtpBindings.locker, so it waits for any other holder of that lock. Returns false when
		/// the local file is missing, the send result is not positive, or an exception occurs.
		/// </summary>
		public bool TransferFileToMTP(string sourceFileName, string destinationPath)
		{
			
			Mvx.Resolve<ILoggerService>().Debug("TransferFileToMTP Start from Mac: " + sourceFileName);
                lock (MtpBindings.locker)
                {
					int index = 0;
					// Busy-waits without sleeping while the static flag is set; index only paces
					// the log line to once every ten turns.
					while (transferingfile)
					{
                        if (index == 10)
                        {
                            Mvx.Resolve<ILoggerService>().Debug("transferingfile loop in FileManager,TransferFileToMTP for file " + sourceFileName);
                             index = 0;
                        }
						
						index++;
					}

					bool success = false;
					try
					{

						// This name is swapped for TIConstants.SETTINGS_FILE_NAME before the paths
						// are built, so both the local source and the device path use the
						// constant.
						if (sourceFileName == "M087.SET")
							sourceFileName = TIConstants.SETTINGS_FILE_NAME;
						var srcFile = System.IO.Path.Combine(this.ApplicationDirectory, sourceFileName);
						var destFile = "/" + destinationPath + "/" + sourceFileName;
                        Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+"TransferFileToMTP ConnectedPNPDevice NotNull");
						if (File.Exists(srcFile))
						{
                            // Outside SETTINGS, a file already at the same device path is deleted
                            // before sending; a positive id means it was found.
                            if (destinationPath != "SETTINGS")
                            {
								Mvx.Resolve<ILoggerService>().Debug( "MtpBindings.getIDForFile(" + destFile + ") in FileManager,TransferFileToMTP");
								int returnVal = MtpBindings.getIDForFile(destFile);
                                if (returnVal > 0)
                                {
									Mvx.Resolve<ILoggerService>().Debug( "MtpBindings.deleteMtpFile(" + destFile + ") in FileManager,TransferFileToMTP");
									int del = MtpBindings.deleteMtpFile(destFile);
                                }
                            }
                            // The flag is held only for the native send and is cleared after it,
                            // or in the catch.
                            transferingfile = true;
							Mvx.Resolve<ILoggerService>().Debug( "MtpBindings.sendtimexfile_function(" + srcFile + "," + destinationPath +") started in FileManager,TransferFileToMTP");
							var resultb = MtpBindings.sendtimexfile_function(srcFile, destinationPath);
							Mvx.Resolve<ILoggerService>().Debug( "MtpBindings.sendtimexfile_function(" + srcFile + "," + destinationPath + ") finished with resultb=" + resultb + "in FileManager,TransferFileToMTP");
                            transferingfile = false;
							// success is the send's own result: a positive resultb. A missing
							// source file leaves it false.
							success = resultb > 0;
						    Mvx.Resolve<ILoggerService>().Debug("TransferFileToMTP End from Mac: " + sourceFileName + " " + resultb.ToString());
						}
					}
					catch (Exception ex)
					{
						transferingfile = false;
						Mvx.Resolve<ILoggerService>().Debug("TransferFileToMTP Exception from Mac: " + sourceFileName);
						return false;
					}

					return success;
				}
        }

        /// <summary>
        /// Copies /folderPath/fileName from the watch into MTPDirectory and returns its bytes.
        /// Returns null when the file id is -1, both download attempts fail, or an exception
        /// occurs. A second caller spins on readingfile until the first caller clears it.
        /// </summary>
        public byte[] ReadFileFromMTP(WatchFolders folderPath, string fileName)
        {
			Mvx.Resolve<ILoggerService>().Debug( "in ReadFileFromMTP folderPath " + folderPath.ToString() + " filename  " + fileName);
            int index = 1;
            Console.WriteLine( "in ReadFileFromMTP folderPath " + folderPath.ToString() + " filename  " + fileName);
            // Waits while another read holds the static flag; the wait and the flag's set are one
            // step under the gate, so two reads can't both find it clear. The flag is cleared on
            // both the return path and the catch, so a failed read does not leave later reads
            // spinning.
            lock (readingfileGate)
            {
                while (readingfile)
                {
                    if (index == 10)
                    {
                        if (index == 1)
                        {
                            Console.WriteLine("readingfile loop in FileManager,ReadFileFromMTP for " + fileName);
                        
                            Mvx.Resolve<ILoggerService>().Debug( "readingfile loop in FileManager,ReadFileFromMTP for " + fileName);
                           
                        }
                        index = 0;
                        
                    }
                    index++;
                }
                Console.WriteLine("FileManager,ReadFileFromMTP going for fetch");
                Mvx.Resolve<ILoggerService>().Debug( "FileManager,ReadFileFromMTP going for fetch");
                readingfile = true;
            }
                        byte[] fileData = null;
                        try
                        {
                            // The enum member's name is the device folder, so
                            // WatchFolders.SETTINGS with a file S gives /SETTINGS/S.
                            string sourcePath = "/" + folderPath.ToString() + "/" + fileName;
							
							Mvx.Resolve<ILoggerService>().Debug( " MtpBindings.getIDForFile(" + sourcePath + ") in FileManager,ReadFileFromMTP Start");
							int fileId = MtpBindings.getIDForFile(sourcePath);
							// Only -1 is treated as no file; any other id goes on to the download.
							if (fileId != -1)
							{
								string newDestPath = System.IO.Path.Combine(this.MTPDirectory(), fileName);
								// The native command takes the id twice and then the local target
								// path.
								var args = new[] {fileId.ToString (), fileId.ToString (), newDestPath};
								Mvx.Resolve<ILoggerService>().Debug( "MtpBindings.gettimexfile_command(3," + fileId.ToString () +  "," + newDestPath + ") in FileManager,ReadFileFromMTP");
								readingfile = true;
								int resulta = MtpBindings.gettimexfile_command(3, args);
								Mvx.Resolve<ILoggerService>().Debug( "first attempt resulta == " + resulta.ToString () + " in FileManager,ReadFileFromMTP for "+fileName);
							    Console.WriteLine("first attempt resulta == " + resulta.ToString () + " in FileManager,ReadFileFromMTP for "+fileName);
								// A result of zero or less gets one retry after 2 seconds, on the
								// calling thread.
								if (resulta <= 0)
								{
									Task.Delay (2000).Wait();
									resulta = MtpBindings.gettimexfile_command(3, args);
                                    Console.WriteLine("second attempt resulta == " + resulta.ToString() + " in FileManager,ReadFileFromMTP for " + fileName);
									Mvx.Resolve<ILoggerService>().Debug( "second attempt resulta == " + resulta.ToString () + " in FileManager,ReadFileFromMTP for "+fileName);
								}
								// Only a result of exactly 1 counts as a download. The bytes are
								// then read back from the local copy, which stays in TempMTP.
								if (resulta == 1)
								{
									fileData = File.ReadAllBytes(newDestPath);
                                    Console.WriteLine("MtpBindings.gettimexfile_command in FileManager,ReadFileFromMTP Success size = " + fileData.Count().ToString());
                                        Mvx.Resolve<ILoggerService>().Debug( "MtpBindings.gettimexfile_command in FileManager,ReadFileFromMTP Success size = " + fileData.Count().ToString ());
								}    
							}
							else
							{
								
								Mvx.Resolve<ILoggerService>().Debug( "MtpBindings.getIDForFile(" + sourcePath + ") in FileManager,ReadFileFromMTP Failed and Z is "+fileId.ToString ());
							}

							if (fileData == null)
							{
								Mvx.Resolve<ILoggerService>().Debug( "returning arr == null in FileManager,ReadFileFromMTP for "+fileName);
                                Console.WriteLine("returning arr == null in FileManager,ReadFileFromMTP for " + fileName);
                            }
                            // Cleared before returning so the next caller's spin ends.
                            readingfile = false;
                            return fileData;

                        }
                        catch (Exception ex)
                        {
                            readingfile = false;
							Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+ex.StackTrace +ex.ToString());
						}
                // Reached only after the catch.
                return fileData;
        }

        public bool FileExists(string FileName)
        {
          return  File.Exists(FileName);
        }

        /// <summary>
        /// Writes a fixed 32-byte record to the WatchRestore file in ApplicationDirectory: two
        /// bytes of 171 followed by thirty zero bytes.
        /// </summary>
        public void WriteRestoreFile()
        {
            var filename = System.IO.Path.Combine(ApplicationDirectory, TIConstants.WatchRestore_FILE_NAME);
            FileStream fs = new FileStream(filename, FileMode.OpenOrCreate);
            BinaryWriter writer = new BinaryWriter(fs);

            writer.Write((byte)171);
            writer.Write((byte)171);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Close();
            fs.Close();
        }

        /// <summary>
        /// Static, so it can run without an instance. Deletes every file and subfolder in TempMTP
        /// but keeps the folder. It returns false in every case, so the result carries no
        /// information.
        /// </summary>
        public static bool removeTemporaryMtpFiles()
        {
            var directoryName = Path.Combine(AppDelegate.ApplicationPAth, "Cynovex/Documents/TempMTP");
            if(Directory.Exists(directoryName))
            {
				var dstDirectory = new DirectoryInfo(directoryName);
				foreach (FileInfo file in dstDirectory.GetFiles())
					file.Delete();
				foreach (DirectoryInfo subDirectory in dstDirectory.GetDirectories())
					subDirectory.Delete(true);
            }
            return false;
        }

        /// <summary>
        /// Deletes top-level files in ApplicationDirectory that end in Extension, except
        /// filePathNotToDelete. The exclusion is an exact, case-sensitive string match against the
        /// full path Directory.GetFiles returns, so a relative or differently cased path does not
        /// protect the file.
        /// </summary>
        public void DeleteAllFilesExceptThis(string Extension, string filePathNotToDelete)
        {
            foreach (String file in Directory.GetFiles(ApplicationDirectory, "*" + Extension))
            {
                if (File.Exists(file) && filePathNotToDelete != file)
                {
                    File.Delete(file);
                }    
            }
        }


        /// <summary>
        /// Writes the time to TIME.bin in ApplicationDirectory as 32 bytes: month, day, year high
        /// byte, year low byte, hour, minute, second, millisecond high byte, millisecond low byte,
        /// then zeros. Any failure is logged and the method returns quietly.
        /// </summary>
        public void WriteTime(DateTime dateTime)
        {
            try
            {
                var filename = System.IO.Path.Combine(ApplicationDirectory, "TIME.bin");
                FileStream fs = new FileStream(filename, FileMode.OpenOrCreate);
                BinaryWriter writer = new BinaryWriter(fs);
                // Year and milliseconds are split into bytes through binary strings. For 2024,
                // "11111101000": the last eight digits give low byte 232 and the rest give high
                // byte 7 (7*256+232 = 2024). The split needs at least nine digits, which every
                // year from 256 on has.
                string year = Convert.ToString(dateTime.Year, 2);
                // PadLeft keeps at least eight digits, since milliseconds below 256 fit in one
                // byte. 500 ("111110100") gives high byte 1 and low byte 244; 999 gives 3 and 231.
                string milisecond = Convert.ToString(dateTime.Millisecond, 2).PadLeft(8, '0');

                int byte1Year = Convert.ToInt32(year.Substring(year.Length - 8), 2);
                int byte2Year = Convert.ToInt32(year.Substring(0, year.Length - 8), 2);

                int byte1mili = 0;
                int byte2mili = Convert.ToInt32(milisecond.Substring(milisecond.Length - 8), 2);

                // Exactly eight digits means the value is below 256, so the high byte is zero.
                if (milisecond.Length == 8)
                {
                    byte1mili = 0;
                }
                else
                {
                    byte1mili = Convert.ToInt32(milisecond.Substring(0, milisecond.Length - 8), 2);
                }




                writer.Write((byte)(dateTime.Month));
                writer.Write((byte)dateTime.Day);
                writer.Write((byte)byte2Year);
                writer.Write((byte)byte1Year);
                writer.Write((byte)dateTime.Hour);
                writer.Write((byte)dateTime.Minute);
                writer.Write((byte)dateTime.Second);
                writer.Write((byte)byte1mili);
                writer.Write((byte)byte2mili);


                // Counts 10 through 32, which writes 23 zero bytes and brings the record from 9
                // bytes to 32.
                for (int i = 10; i <= 32; i++)
                {
                    writer.Write((byte)0);

                }
                writer.Close();
                fs.Close();
            }
            catch (Exception exp)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+exp.StackTrace +exp.ToString());
            }
        }

        /// <summary>
        /// Switches the native MTP layer to deviceId when its current storage id differs. The
        /// result of getDeviceById is not used, and the method returns string.Empty in every case.
        /// </summary>
        public string SelectConnectedDevice(string deviceId)
        {
			Mvx.Resolve<ILoggerService>().Debug( "* MtpBindings.GetStorageID() from FileManager, SelectConnectedDevice");
			var Storage_id = MtpBindings.GetStorageID();
			if (Storage_id != deviceId)
			{
				Mvx.Resolve<ILoggerService>().Debug("* MtpBindings.getDeviceById(" + deviceId + "0014) from FileManager, SelectConnectedDevice");
				var success = MtpBindings.getDeviceById(deviceId);
			}
			return string.Empty;
        }

        /// <summary>
        /// Deletes one workout file, named in GetFitFiles' form, from anywhere under the connected
        /// watch's USB path. Returns true after the first file deleted, and false when none
        /// matches, no watch is connected, or an error occurs.
        /// </summary>
        public bool DeleteWorkoutFileFromWatch(string FileName)
        {


             try
            {
                // Reverses the naming from GetFitFiles: "X-Y.FIT" searches for Y.FIT in a folder
                // named X. Only the first two '-' parts are used.
                string[] splittedFileName= FileName.Split(new[] { "-" }, StringSplitOptions.None);

                string monthYear = "";

                if(splittedFileName.Length>1)
                {
                    monthYear = splittedFileName[0];
                    FileName = splittedFileName[1];
                }
				var watch = Mvx.Resolve<IDeviceManagerService>().GetWatchConnected();
                if (watch != null)
                {
					foreach (var file in Directory.GetFiles(watch.RelatedUSBPath, FileName, SearchOption.AllDirectories))
                    {

                        // Only a file of exactly that name counts, in the folder named by the
                        // prefix; with no prefix, the first such file under the USB path.
                        if (file != null && (monthYear == "" || Path.GetFileName(Path.GetDirectoryName(file)) == monthYear))
                        {
                            // The immutable attribute is cleared through NSFileManager first, so
                            // File.Delete can remove a locked file.
                            NSFileAttributes attrs = NSFileManager.DefaultManager.GetAttributes(file);
                            attrs.Immutable = false;
                            NSFileManager.DefaultManager.SetAttributes(attrs, file);
                            File.Delete(file);
                            return true;
                        }
                    }
                }
               
            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+ex.StackTrace +ex.ToString());
            }


            return false;
        }

        /// <summary>
        /// Deletes every file GetFitFiles lists, with one DeleteWorkoutFileFromWatch call each. The
        /// list is fetched through the registered IFileManager rather than this instance. Returns
        /// true even when a delete finds nothing or an error is logged.
        /// </summary>
        public bool DeleteAllWorkoutFilesFromWatch(string WatchId)
        {
            try
            {
                var Files = Mvx.Resolve<IFileManager>().GetFitFiles();
                if (Files!=null && Files.Count>0)
                {
                    foreach (var file in Files)
                    {
                        DeleteWorkoutFileFromWatch(file.FileName);
                    }
                }



            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+ex.StackTrace +ex.ToString());
            }
            return true;
        }

        /// <summary>
        /// Deletes workouts named in a comma-separated list whose last character is removed first,
        /// e.g. "A1.FIT,B2.FIT," gives A1.FIT and B2.FIT. Each name deletes the first listed FIT
        /// file whose name contains it, ignoring case, so "A1" also matches "X-A1.FIT". Returns
        /// true unless an exception occurs; an empty string throws in Remove and gives false.
        /// </summary>
        public bool DeleteWorkoutFilesFromWatch(string FileNames)
        {
            bool IsSuccess = false;
            try
            {
                string[] FileList = FileNames.Remove(FileNames.Length-1,1).Split(new[] { "," }, StringSplitOptions.None);

                var Files = Mvx.Resolve<IFileManager>().GetFitFiles();
                if (Files != null)
                {
                    foreach (string fileName in FileList)
                    {
                        var file = Files.Where(x => x.FileName.ToLower().Contains(fileName.ToLower())).FirstOrDefault();
                        if (file != null)
                        {
                            DeleteWorkoutFileFromWatch(file.FileName);
                        }
                    }
                }
                IsSuccess = true;


            }
            catch (Exception ex)
            {
                Mvx.Resolve<ILoggerService>().Debug(this.GetType().Name+ex.StackTrace +ex.ToString());
                IsSuccess = false;
            }
            return IsSuccess;
        }

        /// <summary>
        /// Empty; calling it has no effect.
        /// </summary>
        public void RemoveConnectedDevice()
        {

        }

        /// <summary>
        /// Reads the settings file from the watch, parses it through ISettingsFileManager, and
        /// returns the first six bytes of its version id as UTF-8 text. Returns an empty string
        /// when the settings read fails.
        /// </summary>
        public string GetSelectedDeviceID()
        {
            byte[] settingbyte = GetSettingsFileByteArray();
            string HardWareId = string.Empty;
            if (settingbyte != null)
            {
                Mvx.Resolve<ISettingsFileManager>().ReadSettingsBinary(settingbyte, settingbyte.Count());
                HardWareId = System.Text.Encoding.UTF8.GetString(Mvx.Resolve<ISettingsFileManager>().Get_settings_version_id(), 0, 6);
            }
            return HardWareId;
        }

        /// <summary>
        /// Same steps and result as GetSelectedDeviceID.
        /// </summary>
        public string GetSelectedDeviceCommanID()
        {
            byte[] settingbyte = GetSettingsFileByteArray();
            string HardWareId = string.Empty;
            if (settingbyte != null)
            {
                Mvx.Resolve<ISettingsFileManager>().ReadSettingsBinary(settingbyte, settingbyte.Count());
                HardWareId = System.Text.Encoding.UTF8.GetString(Mvx.Resolve<ISettingsFileManager>().Get_settings_version_id(), 0, 6);
            }
            return HardWareId;
          
        }
        /// <summary>
        /// Delegates to AppDelegate.appDelegate.CheckCloudServices.
        /// </summary>
        public  bool IsAnyCloudServiceRunning()
        {
            return AppDelegate.appDelegate.CheckCloudServices();
        }


      

        /// <summary>
        /// Plain get and set over mtptransaction, with no locking or side effects.
        /// </summary>
        public bool Mtptransaction
        {
            get
            {
                return mtptransaction;
            }
            set
            {
                mtptransaction = value;
            }
        }
    }
}

	namespace Dynastream.Fit
	{
		/// <summary>
		/// Every enum in this namespace has byte as its underlying type and gives 255 the name
		/// Invalid.
		/// </summary>
		public enum Activity : byte
		{
			Manual = 0,
			AutoMultiSport = 1,
			Invalid = 255
		}

		/// <summary>
		/// Level = 127 covers all seven low bits and Athlete = 128 is the top bit, so one byte can
		/// hold both a level and the Athlete bit; these members act as masks and limits rather than
		/// as separate choices.
		/// </summary>
		public enum ActivityClass : byte
		{
			Level = 127,
			LevelMax = 100,
			Athlete = 128,
			Invalid = 255
		}

		public enum ActivityLevel : byte
		{
			Low = 0,
			Medium = 1,
			High = 2,
			Invalid = 255
		}

		public enum ActivitySubtype : byte
		{
			Generic = 0,
			Treadmill = 1,
			Street = 2,
			Trail = 3,
			Track = 4,
			Spin = 5,
			IndoorCycling = 6,
			Road = 7,
			Mountain = 8,
			Downhill = 9,
			Recumbent = 10,
			Cyclocross = 11,
			HandCycling = 12,
			TrackCycling = 13,
			IndoorRowing = 14,
			Elliptical = 15,
			StairClimbing = 16,
			LapSwimming = 17,
			OpenWater = 18,
			/// <summary>
			/// All (254) sits just below Invalid, apart from the numbered subtypes 0 to 18.
			/// </summary>
			All = 254,
			Invalid = 255
		}

		public enum ActivityType : byte
		{
			Generic = 0,
			Running = 1,
			Cycling = 2,
			Transition = 3,
			FitnessEquipment = 4,
			Swimming = 5,
			Walking = 6,
			All = 254,
			Invalid = 255
		}

		public enum AntNetwork : byte
		{
			Public = 0,
			Antplus = 1,
			Antfs = 2,
			Private = 3,
			Invalid = 255
		}

		public enum AttitudeStage : byte
		{
			Failed = 0,
			Aligning = 1,
			Degraded = 2,
			Valid = 3,
			Invalid = 255
		}

		/// <summary>
		/// Each member except Invalid is a single bit, a power of two from 1 to 4096, so values
		/// combine with '|' and are tested with '&amp;'. Invalid, 65535, has all sixteen bits set.
		/// </summary>
		public static class AttitudeValidity
		{
			public const ushort TrackAngleHeadingValid = 1;
			public const ushort PitchValid = 2;
			public const ushort RollValid = 4;
			public const ushort LateralBodyAccelValid = 8;
			public const ushort NormalBodyAccelValid = 16;
			public const ushort TurnRateValid = 32;
			public const ushort HwFail = 64;
			public const ushort MagInvalid = 128;
			public const ushort NoGps = 256;
			public const ushort GpsInvalid = 512;
			public const ushort SolutionCoasting = 1024;
			public const ushort TrueTrackAngle = 2048;
			public const ushort MagneticHeading = 4096;
			public const ushort Invalid = 65535;
		}

		public enum AutolapTrigger : byte
		{
			Time = 0,
			Distance = 1,
			PositionStart = 2,
			PositionLap = 3,
			PositionWaypoint = 4,
			PositionMarked = 5,
			Off = 6,
			Invalid = 255
		}

		public enum Autoscroll : byte
		{
			None = 0,
			Slow = 1,
			Medium = 2,
			Fast = 3,
			Invalid = 255
		}

		/// <summary>
		/// These are byte constants rather than an enum, so they compare with raw byte values
		/// without a cast. The values run from 1 to 7, with Invalid at 255.
		/// </summary>
		public static class BatteryStatus
		{
			public const byte New = 1;
			public const byte Good = 2;
			public const byte Ok = 3;
			public const byte Low = 4;
			public const byte Critical = 5;
			public const byte Charging = 6;
			public const byte Unknown = 7;
			public const byte Invalid = 255;
		}

		public enum BikeLightBeamAngleMode : byte
		{
			Manual = 0,
			Auto = 1,
			Invalid = 255
		}

		/// <summary>
		/// The values jump from 0 to 4, and 1 to 3 have no member here, so casting those bytes
		/// gives an unnamed value.
		/// </summary>
		public enum BikeLightNetworkConfigType : byte
		{
			Auto = 0,
			Individual = 4,
			HighVisibility = 5,
			Invalid = 255
		}

		/// <summary>
		/// A byte-based three-state value (False, True or Invalid at 255), so it is not
		/// interchangeable with bool.
		/// </summary>
		public enum Bool : byte
		{
			False = 0,
			True = 1,
			Invalid = 255
		}
	}
