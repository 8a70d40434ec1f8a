/*
 * Declares the file work the app asks of its own folder and of the connected watch over MTP:
 * reading, writing, moving and deleting files, sending files to watch folders, picking the device
 * and removing workouts from it. SaveWatchSettings shows the order these calls need. It first
 * writes the image with SaveDataToFile under ApplicationDirectory. Only if that returns true does
 * it pass the bare file name to TransferFileToMTP, with a WatchFolders name as the destination.
 */
using System;
using System.Collections.Generic;

namespace Cynovex.Code.Model.ServiceAccessLayer
{
    /// <summary>
    /// Files of the application folder and of the watch (MTP and its USB volume).
    /// </summary>
    public interface IFileManager
    {
        string ApplicationDirectory { get; }
        bool Mtptransaction { get; set; }
        etGlLtoIntegrityCheckStatus ValidateFile(byte LogEnabled, string LtoDir, string LtoFileName);
        /// <summary>
        /// A false result makes SaveWatchSettings return false before anything is sent to the
        /// watch.
        /// </summary>
        bool SaveDataToFile(string destPath, byte[] data);
        byte[] ReadAllDataFromFile(string filePath);
        void Move(string sourceFileName, string destFileName);
        void Delete(string FileName);
        byte[] GetSettingsFileByteArray();
        bool WatchFirmwareUpdate(string DevicePropertyID);
        void SetRemoveNoti(bool disableRemove);
        List<FitFile> GetFitFiles();
        string MTPDirectory();
        bool TransferFileToMTP(string sourceFileName, string destinationPath);
        byte[] ReadFileFromMTP(WatchFolders folderPath, string fileName);
        bool FileExists(string FileName);
        void WriteRestoreFile();
        void DeleteAllFilesExceptThis(string Extension, string filePathNotToDelete);
        void WriteTime(DateTime dateTime);
        string SelectConnectedDevice(string deviceId);
        bool DeleteWorkoutFileFromWatch(string FileName);
        bool DeleteAllWorkoutFilesFromWatch(string WatchId);
        bool DeleteWorkoutFilesFromWatch(string FileNames);
        void RemoveConnectedDevice();
        string GetSelectedDeviceID();
        string GetSelectedDeviceCommanID();
        bool IsAnyCloudServiceRunning();
    }
}
