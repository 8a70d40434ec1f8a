/*
 * Wraps a native settings library, bound with DllImport("__Internal") so its symbols resolve
 * inside the app's own process, in a managed API that the ISettingsFileManager interface exposes.
 * The settings live on the native side, not in this class: a whole image is loaded with
 * ReadSettingsFromFile or ReadSettingsBinary, single fields are then read or changed through the
 * Get_/Set_ pairs, and GetSettingsBinary hands the edited image back as a byte array. Most
 * wrappers forward one value, casting enums to integers or wrapping flag words in Register-based
 * types. Some change the data on the way through: weight and height are scaled to and from
 * hundredths, and dates and times are packed into the bit fields of the private xLink_Date and
 * xLink_Time structs. Buffers that native code fills are allocated in unmanaged memory, copied
 * into managed arrays and then freed.
 */
using System;
using MvvmCross.Platform;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;
using System.Diagnostics;
using Cynovex;

namespace CynoVex
{
	/// <summary>
	/// The class holds no settings state of its own; its only fields are two length constants.
	/// Every instance therefore reads and writes the same native settings, and a change made
	/// through one instance shows through any other.
	/// </summary>
	public class SettingsFileManager : ISettingsFileManager
	{
		/// <summary>
		/// Byte count for the identifier buffer in Get_settings_version_id. The returned array
		/// always has exactly this many bytes, whatever the printable length of the identifier
		/// inside it.
		/// </summary>
		private const int XLINK_SERIAL_LEN = 33;
		/// <summary>
		/// Byte count for the bootloader and platform version buffers. Both getters allocate, copy
		/// and return exactly this many bytes.
		/// </summary>
		private const int XLINK_VERSION_LEN = 16;

		/// <summary>
		/// Loads the native settings from a file path. ReadSettingsFromFile hands its int result
		/// back unchanged, so the meaning of that value is defined on the native side.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_ReadSettingsFromFile (string SourcePath);

		/// <summary>
		/// Takes a managed array with an explicit count. It is reached only through
		/// ReadSettingsBinary, which first checks the count against g_GetSettingsSize.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern void g_ReadSettingsBinary (byte[] byteStream, int count);

		/// <summary>
		/// Writes the current settings image into a buffer the caller owns. GetSettingsBinary sizes
		/// that buffer from g_GetSettingsSize just before the call, and the native side is trusted
		/// to write no more than that.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern void g_GetSettingsBinary (IntPtr buf);

		/// <summary>
		/// Size in bytes of one native settings image. Every buffer that holds a whole image,
		/// whether for export or for the copy routines, is sized from this value at the moment of
		/// use.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_GetSettingsSize ();

		/// <summary>
		/// The firmware major, minor and build numbers pass as plain ints. The firmware type below
		/// is a single byte.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_version_firmware_major ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_firmware_major (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_version_firmware_minor ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_firmware_minor (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_version_firmware_build ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_firmware_build (int value);

		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_version_firmware_type ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_firmware_type (byte value);

		/// <summary>
		/// Gender and the height and weight unit flags cross as ints. The managed wrappers cast
		/// them to and from the Gender and SystemUnits enums.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_user_flags_gender ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_user_flags_gender (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_user_flags_Height_Units ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_user_flags_Height_Units (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_user_flags_Weight_Units ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_user_flags_Weight_Units (int value);

		/// <summary>
		/// Raw stored weight in hundredths. Get_settings_user_weight and Set_settings_user_weight
		/// scale it and also convert it when the weight unit flag is standard.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_user_weight ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_user_weight (int value);

		/// <summary>
		/// Raw stored height in hundredths of a centimetre, the scale that the height wrappers read
		/// and write.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_user_height ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_user_height (int value);

		/// <summary>
		/// The birth date crosses as one int holding an xLink_Date bit pattern: day, month and year
		/// packed into a single word.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_user_birthDate ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_user_birthDate (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_user_maxHeartRate ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_user_maxHeartRate (int value);

		/// <summary>
		/// The whole global flags word is 32 bits. The globalflags_* functions further down read
		/// and write named parts of the same native settings.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern uint g_Get_settings_globalFlags ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalFlags (uint value);

		/// <summary>
		/// Fills a buffer that the caller allocates. Get_settings_version_bootloader passes an
		/// unmanaged block of XLINK_VERSION_LEN bytes.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern void g_Get_settings_version_bootloader (IntPtr value);
        
		/// <summary>
		/// The managed array is marshalled as a pointer to its first element. The count of bytes
		/// the native side reads is not passed.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_bootloader (byte[] value);

		[DllImport ("__Internal")]
		protected static extern void g_Get_settings_version_platform (IntPtr value);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_platform (byte[] value);

		/// <summary>
		/// The host and GPS version parts of the location block each cross as a single byte.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_version_location_HostMajor ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_location_HostMajor (byte value);

		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_version_location_HostMinor ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_location_HostMinor (byte value);

		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_version_location_HostBuild ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_location_HostBuild (byte value);

		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_version_location_GPSImageType ();
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_location_GPSImageType (byte value);
        
		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_version_location_GPSMajor ();
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_location_GPSMajor (byte value);
        
		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_version_location_GPSMinor ();
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_location_GPSMinor (byte value);
        
		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_version_location_GPSBuild ();
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_location_GPSBuild (byte value);
        
		/// <summary>
		/// Fills a caller buffer with the identifier. Get_settings_version_id supplies
		/// XLINK_SERIAL_LEN bytes, and there is no matching setter.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern void g_Get_settings_version_id (IntPtr value);

		/// <summary>
		/// The ephemeris date is an xLink_Date word. The ephemeris time that follows is a 64-bit
		/// xLink_Time word.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_version_ephemeris_date ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_ephemeris_date (int value);

		[DllImport ("__Internal")]
		protected static extern UInt64 g_Get_settings_version_ephemeris_time ();
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_ephemeris_time (UInt64 value);
        
		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_version_fts_done ();
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_version_fts_done (byte value);
        
		/// <summary>
		/// Alarm entries are addressed by alarmIndex, which crosses unchecked. Each alarm time is a
		/// 64-bit xLink_Time word and each alarm date is an xLink_Date word.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern UInt64 g_Get_settings_alarms_time (uint alarmIndex);
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_alarms_time (uint alarmIndex, UInt64 value);
        
		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_alarms_enableFlag (uint alarmIndex);
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_alarms_enableFlag (uint alarmIndex, byte value);
        
		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_alarms_date (uint alarmIndex);
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_alarms_date (uint alarmIndex, int value);
        
		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_alarms_DOWMask (uint alarmIndex);
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_alarms_DOWMask (uint alarmIndex, byte value);
        
		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_alarms_feedBack (uint alarmIndex);
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_alarms_feedBack (uint alarmIndex, byte value);
        
		/// <summary>
		/// Most per-profile functions take the profile index as uint, but the display, raceMode and
		/// autoScroll functions take int. The wrappers cast WorkoutProfile to match each signature.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_workoutProfiles_sensors_GPS (uint profIndex);
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_sensors_GPS (uint profIndex, byte value);
        
		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_workoutProfiles_display_flags (int profileIndex);
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_display_flags (int profileIndex, byte value);
        
		/// <summary>
		/// Page flags are addressed by profile and page index. The line-item functions below add a
		/// third index for the line within the page.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_workoutProfiles_display_pages_flags (int profileIndex, int pageIndex);
        
		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_display_pages_flags (int profileIndex, int pageIndex, byte flags);
        
		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_workoutProfiles_display_pages_lineItems (int profile, int displayPage, int lineItem);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_display_pages_lineItems (int profile, int displayPage, int lineItem, byte value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_eat_timeout (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_eat_timeout (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_eat_eatAlertEN (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_eat_eatAlertEN (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_drink_timeout (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_drink_timeout (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_drink_drinkAlertEN (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_drink_drinkAlertEN (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_runWalk_runTime (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_runWalk_runTime (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_runWalk_walkTime (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_runWalk_walkTime (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_runWalk_runwalkAlertEN (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_runWalk_runwalkAlertEN (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_targetTime_time (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_targetTime_time (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_targetTime_outbackEN (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_targetTime_outbackEN (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_targetTime_timeAlertEN (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_targetTime_timeAlertEN (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_targetDistance_distance (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_targetDistance_distance (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_targetDistance_outbackEN (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_targetDistance_outbackEN (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_targetDistance_distanceAlertEN (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_targetDistance_distanceAlertEN (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_pacespeed_pace_target (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_pacespeed_pace_target (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_alert_pacespeed_pace_range (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_pacespeed_pace_range (uint profIndex, int value);

		/// <summary>
		/// The speed target and speed range are the only per-profile alert values that cross as
		/// 64-bit integers.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern Int64 g_Get_settings_workoutProfiles_alert_pacespeed_speed_target (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_pacespeed_speed_target (uint profIndex, Int64 value);

		[DllImport ("__Internal")]
		protected static extern Int64 g_Get_settings_workoutProfiles_alert_pacespeed_speed_range (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_pacespeed_speed_range (uint profIndex, Int64 value);

		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_workoutProfiles_alert_pacespeed_mode (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_pacespeed_mode (uint profIndex, byte value);

		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_workoutProfiles_alert_pacespeed_pacespeedAlertEN (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_pacespeed_pacespeedAlertEN (uint profIndex, byte value);

		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_workoutProfiles_alert_feedBack (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_alert_feedBack (uint profIndex, byte value);

		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_workoutProfiles_handsFree_flags (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_handsFree_flags (uint profIndex, byte value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_handsFree_autoLapDistance (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_handsFree_autoLapDistance (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_handsFree_autoStopResumeThreshold (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_handsFree_autoStopResumeThreshold (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_handsFree_autoStopResumeGracePeriod (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_handsFree_autoStopResumeGracePeriod (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_handsFree_autoLapTime (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_handsFree_autoLapTime (uint profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_interval_reptitions (uint profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_interval_reptitions (uint profIndex, int value);

		/// <summary>
		/// The segment getters return int, while the matching setters take byte for flags and uint
		/// for distance and time. The wrappers mirror these types.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_interval_segments_flags (uint profIndex, uint segIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_interval_segments_flags (uint profIndex, uint segIndex, byte value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_interval_segments_distance (uint profIndex, uint segIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_interval_segments_distance (uint profIndex, uint segIndex, uint value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_interval_segments_time (uint profIndex, uint segIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_interval_segments_time (uint profIndex, uint segIndex, uint value);

		/// <summary>
		/// The timer feedback, repeat and time values are single global values with no index.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_timer_feedBack ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_timer_feedBack (int value);

		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_timer_repeat ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_timer_repeat (byte value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_timer_time ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_timer_time (int value);

		/// <summary>
		/// Reads and writes the stored CRC value. The crc32 function below computes a checksum over
		/// a managed buffer of a given length.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_crc ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_crc (int value);

		[DllImport ("__Internal")]
		protected static extern int crc32 (int crc, byte[] buf, int len);

		/// <summary>
		/// Multisport sport slots are addressed by a uint index, and each slot holds one byte.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_multisport_sports (uint sportIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_multisport_sports (uint sportIndex, byte value);

		[DllImport ("__Internal")]
		protected static extern byte g_Get_settings_Multisports_flags ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_Multisports_flags (byte value);

		/// <summary>
		/// Named parts of the global flags, each read and written as an int.
		/// Set_settings_globalflags_systemunits writes the four unit parts as well.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_systemunits ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_systemunits (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_distanceunits ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_distanceunits (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_paceunits ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_paceunits (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_speedunits ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_speedunits (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_altitudeunits ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_altitudeunits (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_hourlychime ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_hourlychime (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_buttonbeep ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_buttonbeep (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_tapenabled ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_tapenabled (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_tapsensitivity ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_tapsensitivity (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_languageindex ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_languageindex (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_indiglo ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_indiglo (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_contrast ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_contrast (int value);

		/// <summary>
		/// The race mode functions take an int profile index, and their wrappers expose it as a
		/// plain int rather than a WorkoutProfile.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_raceMode_distance (int profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_raceMode_distance (int profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_raceMode_enableFlag (int profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_raceMode_enableFlag (int profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_raceMode_mode (int profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_raceMode_mode (int profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_raceMode_unit (int profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_raceMode_unit (int profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_timeformat ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_timeformat (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_globalflags_dateformat ();

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_globalflags_dateformat (int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_display_flags_autoScrollEN (int profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_display_flags_autoScrollEN (int profIndex, int value);

		[DllImport ("__Internal")]
		protected static extern int g_Get_settings_workoutProfiles_display_flags_autoScrollSpeed (int profIndex);

		[DllImport ("__Internal")]
		protected static extern void g_Set_settings_workoutProfiles_display_flags_autoScrollSpeed (int profIndex, int value);

		/// <summary>
		/// Combines settings named by two paths and writes the resulting image into the buffer the
		/// caller passes. CopySettingsFromFile sizes that buffer from g_GetSettingsSize.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_CopySettingsFromFile (string FromSourcePath, string ToSourcePath, IntPtr buf);

		/// <summary>
		/// Combines two managed settings arrays and writes the resulting image into the caller's
		/// buffer. The native side receives no lengths for the input arrays.
		/// </summary>
		[DllImport ("__Internal")]
		protected static extern int g_CopySettingsFromData (byte[] FromSource, byte[] ToSource, IntPtr buf);

		/// <summary>
		/// Passes the native status straight through; no managed state changes, whether the load
		/// succeeds or not.
		/// </summary>
		public int ReadSettingsFromFile (string SourcePath)
		{
			return g_ReadSettingsFromFile (SourcePath);
		}

		/// <summary>
		/// Replaces the native settings with a raw image, but only when the byte count matches the
		/// native image size exactly. Any other count is dropped without a call and without an
		/// error.
		/// </summary>
		public void ReadSettingsBinary (byte[] byteStream, int count)
		{
			// The size is read on every call rather than cached, so the check always uses the
			// image size the native side reports right now.
			int settingsBinarySize = g_GetSettingsSize ();
			// Example: if the native side reports a 4096-byte image, a count of 4095 or 4097 skips
			// the load and leaves the previous settings in place.
			if (count == settingsBinarySize) {
				g_ReadSettingsBinary (byteStream, count);
			}
		}

		/// <summary>
		/// Exports the current native settings as a new managed array whose length equals the
		/// native image size.
		/// </summary>
		public byte[] GetSettingsBinary ()
		{
			int settingsBinarySize = g_GetSettingsSize ();
			// The native function writes into unmanaged memory, so the block is allocated here,
			// with the same size that is used for the copy two steps later.
			var ptrSettingsData = Marshal.AllocHGlobal (settingsBinarySize);
			g_GetSettingsBinary (ptrSettingsData);
			byte[] settingsData = new byte[settingsBinarySize];
			// The copy must happen before the block is freed, because the managed array is the
			// only copy that outlives this method.
			Marshal.Copy (ptrSettingsData, settingsData, 0, settingsBinarySize);
			Marshal.FreeHGlobal (ptrSettingsData);
			return settingsData;
		}

		public int Get_settings_version_firmware_major ()
		{
			return g_Get_settings_version_firmware_major ();
		}

		public void Set_settings_version_firmware_major (int value)
		{
			g_Set_settings_version_firmware_major (value);
		}

		public int Get_settings_version_firmware_minor ()
		{
			return g_Get_settings_version_firmware_minor ();
		}

		public void Set_settings_version_firmware_minor (int value)
		{
			g_Set_settings_version_firmware_minor (value);
		}

		public int Get_settings_version_firmware_build ()
		{
			return g_Get_settings_version_firmware_build ();
		}

		public void Set_settings_version_firmware_build (int value)
		{
			g_Set_settings_version_firmware_build (value);
		}

		public byte Get_settings_version_firmware_type ()
		{
			return g_Get_settings_version_firmware_type ();
		}

		public void Set_settings_version_firmware_type (byte value)
		{
			g_Set_settings_version_firmware_type (value);
		}

		/// <summary>
		/// The cast does not check the value, so an int with no matching Gender member comes back
		/// as an unnamed enum value rather than throwing.
		/// </summary>
		public Gender Get_settings_user_flags_gender ()
		{
			return (Gender)g_Get_settings_user_flags_gender ();
		}

		public void Set_settings_user_flags_gender (Gender value)
		{
			g_Set_settings_user_flags_gender ((int)value);
		}

		/// <summary>
		/// The height and weight unit flags select the conversion that the height and weight
		/// accessors below apply.
		/// </summary>
		public SystemUnits Get_settings_user_flags_Height_Units ()
		{
			return (SystemUnits)g_Get_settings_user_flags_Height_Units ();
		}

		public void Set_settings_user_flags_Height_Units (SystemUnits value)
		{
			g_Set_settings_user_flags_Height_Units ((int)value);
		}

		public SystemUnits Get_settings_user_flags_Weight_Units ()
		{
			return (SystemUnits)g_Get_settings_user_flags_Weight_Units ();
		}

		public void Set_settings_user_flags_Weight_Units (SystemUnits value)
		{
			g_Set_settings_user_flags_Weight_Units ((int)value);
		}

		/// <summary>
		/// Reads the stored hundredths, divides by 100, and multiplies by 2.2 when the weight unit
		/// flag is standard. Convert.ToInt32 rounds to the nearest whole number, with halves going
		/// to the even neighbour. Example: stored 7000 gives 70.0, which returns 70 for metric and
		/// 154 for standard.
		/// </summary>
		public int Get_settings_user_weight ()
		{
			double weight = g_Get_settings_user_weight ();
			weight = weight / 100;
			// The unit flag is read from the native settings on every call, so changing it changes
			// how an unchanged stored weight is reported.
			if (Get_settings_user_flags_Weight_Units () == SystemUnits.SYSTEM_UNITS_STANDARD) {
				return Convert.ToInt32 (weight * 2.2);
			}
			return Convert.ToInt32 (weight);
		}

		/// <summary>
		/// Turns a whole input in the current weight unit into stored hundredths. Standard input is
		/// multiplied by .454 and rounded; metric input is multiplied by 100 only. The round trip
		/// is not exact: standard 154 is stored as 6992, which reads back as 69.92 × 2.2 = 153.8,
		/// returned as 154.
		/// </summary>
		public void Set_settings_user_weight (int value)
		{
			// The product value * 100 is formed in int arithmetic and only then widened to double.
			double weightHundredths = value * 100;
			if (Get_settings_user_flags_Weight_Units () == SystemUnits.SYSTEM_UNITS_STANDARD) {
				// Rounding to three decimals in decimal still leaves a fraction. Convert.ToInt32
				// on a decimal then rounds to the nearest whole number, with halves to even.
				// Example: 15400 × .454 = 6991.6, which becomes 6992.
				value = Convert.ToInt32 (Math.Round ((decimal)(weightHundredths * .454), 3));
			} else {
				value = Convert.ToInt32 (weightHundredths);
			}
			// The scaled value overwrites the parameter and is then sent to the native side as a
			// single int.
			g_Set_settings_user_weight (value);
		}

		/// <summary>
		/// Stored hundredths of a centimetre are divided by 100, then multiplied by .393701 for
		/// standard units. Example: stored 17780 gives 177.8, which returns 178 for metric and 70
		/// for standard, since 177.8 × .393701 ≈ 70.0.
		/// </summary>
		public int Get_settings_user_height ()
		{
			double height = g_Get_settings_user_height ();
			height = height / 100;
			if (Get_settings_user_flags_Height_Units () == SystemUnits.SYSTEM_UNITS_STANDARD) {
				return Convert.ToInt32 (height * .393701);
			}
			return Convert.ToInt32 (height);
		}

		/// <summary>
		/// Uses the height unit flag currently stored in the native settings. The overload further
		/// down takes the unit from the caller instead.
		/// </summary>
		public void Set_settings_user_height (int value)
		{
			//Assumption: Inputs are always in inches if SYSTEM_UNITS_STANDARD and in CM if SYSTEM_UNITS_METRIC
			if (Get_settings_user_flags_Height_Units () == SystemUnits.SYSTEM_UNITS_STANDARD) {
				// Example: 70 inches × 2.54 × 100 = 17780 hundredths of a centimetre.
				// Convert.ToInt32 absorbs the tiny floating-point error in the product.
				value = Convert.ToInt32 (value * 2.54 * 100);
			} else {
				value = Convert.ToInt32 (value * 100);
			}
			g_Set_settings_user_height (value);
		}

		/// <summary>
		/// Unpacks the native birth-date word into a DateTime. A zero year yields 1 January 1980. A
		/// word that does not form a valid date yields the current time instead of throwing.
		/// </summary>
		public DateTime Get_settings_user_birthDate ()
		{
			try {
				// This fallback is used only when the year bits are zero. A nonzero year with a
				// bad month or day takes the catch path instead.
				DateTime defaultDate = new DateTime (1980, 1, 1);
				xLink_Date xLinkDate = new xLink_Date ();
				// The int is reinterpreted as uint so that the struct's shifts and masks work on
				// the unsigned 32-bit pattern.
				xLinkDate.data = (uint)g_Get_settings_user_birthDate ();
				if (xLinkDate.Year > 0) {
					// The parts are joined into month/day/year text and parsed with the invariant
					// culture, which reads that order. A month of 0 or 13–15, or a day beyond the
					// month's length, makes the parse throw.
					return Convert.ToDateTime (xLinkDate.Month.ToString () + "/" + xLinkDate.Day.ToString () + "/" + xLinkDate.Year.ToString (), CultureInfo.InvariantCulture);
				}
				return defaultDate;
			} catch (Exception ex) {
				Mvx.Resolve<ILoggerService> ().Debug (GetType ().Name + ex.StackTrace + ex.ToString ());
				return DateTime.Now;
			}
		}

		/// <summary>
		/// Packs the day, month and year of the DateTime into one xLink_Date word. The time of day
		/// is discarded. Example: 15 March 1985 gives 15 + (3 &lt;&lt; 5) + (1985 &lt;&lt; 9) =
		/// 1016431.
		/// </summary>
		public void Set_settings_user_birthDate (DateTime birthday)
		{
			xLink_Date xLinkDate = new xLink_Date ();
			xLinkDate.Day = (uint)birthday.Day;
			xLinkDate.Month = (uint)birthday.Month;
			xLinkDate.Year = (uint)birthday.Year;
			// Every DateTime year fits in the 23-bit year field, so the packed word stays below
			// 2^31 and the cast to int keeps it positive.
			g_Set_settings_user_birthDate ((int)xLinkDate.data);
		}

		public int Get_settings_user_maxHeartRate ()
		{
			return g_Get_settings_user_maxHeartRate ();
		}

		public void Set_settings_user_maxHeartRate (int value)
		{
			g_Set_settings_user_maxHeartRate (value);
		}

		/// <summary>
		/// Wraps the raw 32-bit word in a new GlobalFlags through its Register member, so the
		/// caller works on a copy rather than on live native state.
		/// </summary>
		public GlobalFlags Get_settings_globalFlags ()
		{
			GlobalFlags xLinkFlags = new GlobalFlags ();
			xLinkFlags.Register = g_Get_settings_globalFlags ();
			return xLinkFlags;
		}

		/// <summary>
		/// Only the Register word of the passed flags reaches native code, and it replaces the
		/// whole global flags word.
		/// </summary>
		public void Set_settings_globalFlags (GlobalFlags value)
		{
			g_Set_settings_globalFlags (value.Register);
		}

		/// <summary>
		/// Returns the raw bootloader version bytes, XLINK_VERSION_LEN of them, including any
		/// padding the native side writes. Get_settings_version_platform, by contrast, decodes its
		/// bytes to a string.
		/// </summary>
		public byte[] Get_settings_version_bootloader ()
		{
			var ptrVersion = Marshal.AllocHGlobal (XLINK_VERSION_LEN);
			g_Get_settings_version_bootloader (ptrVersion);
			byte[] Version = new byte[XLINK_VERSION_LEN];
			Marshal.Copy (ptrVersion, Version, 0, XLINK_VERSION_LEN);
			Marshal.FreeHGlobal (ptrVersion);
			return Version;
		}

		/// <summary>
		/// The array goes to native code unchanged; its length is not checked here.
		/// </summary>
		public void Set_settings_version_bootloader (byte[] value)
		{
			g_Set_settings_version_bootloader (value);
		}

		/// <summary>
		/// Takes raw bytes, while the platform getter further down returns a decoded string, so a
		/// round trip goes through an encoding step.
		/// </summary>
		public void Set_settings_version_platform (byte[] value)
		{
			g_Set_settings_version_platform (value);
		}

		/// <summary>
		/// The host and GPS version bytes below are forwarded unchanged in both directions.
		/// </summary>
		public byte Get_settings_version_location_HostMajor ()
		{
			return g_Get_settings_version_location_HostMajor ();
		}

		public void Set_settings_version_location_HostMajor (byte value)
		{
			g_Set_settings_version_location_HostMajor (value);
		}

		public byte Get_settings_version_location_HostMinor ()
		{
			return g_Get_settings_version_location_HostMinor ();
		}

		public void Set_settings_version_location_HostMinor (byte value)
		{
			g_Set_settings_version_location_HostMinor (value);
		}

		public byte Get_settings_version_location_HostBuild ()
		{
			return g_Get_settings_version_location_HostBuild ();
		}

		public void Set_settings_version_location_HostBuild (byte value)
		{
			g_Set_settings_version_location_HostBuild (value);
		}

		public byte Get_settings_version_location_GPSImageType ()
		{
			return g_Get_settings_version_location_GPSImageType ();
		}

		public void Set_settings_version_location_GPSImageType (byte value)
		{
			g_Set_settings_version_location_GPSImageType (value);
		}

		public byte Get_settings_version_location_GPSMajor ()
		{
			return g_Get_settings_version_location_GPSMajor ();
		}

		public void Set_settings_version_location_GPSMajor (byte value)
		{
			g_Set_settings_version_location_GPSMajor (value);
		}

		public byte Get_settings_version_location_GPSMinor ()
		{
			return g_Get_settings_version_location_GPSMinor ();
		}

		public void Set_settings_version_location_GPSMinor (byte value)
		{
			g_Set_settings_version_location_GPSMinor (value);
		}

		public byte Get_settings_version_location_GPSBuild ()
		{
			return g_Get_settings_version_location_GPSBuild ();
		}

		public void Set_settings_version_location_GPSBuild (byte value)
		{
			g_Set_settings_version_location_GPSBuild (value);
		}

		/// <summary>
		/// Copies XLINK_SERIAL_LEN bytes from the native identifier into a new array; the unmanaged
		/// block is freed before returning.
		/// </summary>
		public byte[] Get_settings_version_id ()
		{
			var ptrVersion = Marshal.AllocHGlobal (XLINK_SERIAL_LEN);
			g_Get_settings_version_id (ptrVersion);
			byte[] Version = new byte[XLINK_SERIAL_LEN];
			Marshal.Copy (ptrVersion, Version, 0, XLINK_SERIAL_LEN);
			Marshal.FreeHGlobal (ptrVersion);
			return Version;
		}

		/// <summary>
		/// Combines the separately stored ephemeris date and time into one DateTime. Zero year,
		/// month or day are replaced by 2000, 1 and 1, so an unset date reads back as 1 January
		/// 2000 at the stored time.
		/// </summary>
		public DateTime Get_settings_version_ephemeris_date ()
		{
			xLink_Date date = new xLink_Date ();
			date.data = (uint)g_Get_settings_version_ephemeris_date ();
			xLink_Time time = new xLink_Time ();
			time.data = g_Get_settings_version_ephemeris_time ();
			// The fields are unsigned, so "<= 0" only catches zero. Out-of-range nonzero values
			// are not corrected here.
			if (date.Year <= 0)
				date.Year = 2000;
			if (date.Month <= 0)
				date.Month = 1;
			if (date.Day <= 0)
				date.Day = 1;
			// The DateTime constructor throws for a month above 12, a day past the month's end,
			// hours above 23, minutes or seconds above 59, or milliseconds above 999. All of these
			// can be encoded in the bit fields.
			return new DateTime ((int)date.Year, (int)date.Month, (int)date.Day,
                (int)time.Hours, (int)time.Minutes, (int)time.Seconds, (int)time.Milliseconds);
		}

		/// <summary>
		/// Packs the DateTime into an xLink_Time and an xLink_Date and stores both. Each struct is
		/// fresh, so its setters start from a zero word.
		/// </summary>
		public void Set_settings_version_ephemeris_date (DateTime value)
		{
			xLink_Date xLinkDate = new xLink_Date ();
			xLinkDate.Day = (uint)value.Day;
			xLinkDate.Month = (uint)value.Month;
			xLinkDate.Year = (uint)value.Year;
			xLink_Time time = new xLink_Time ();
			time.Milliseconds = (uint)value.Millisecond;
			time.Seconds = (uint)value.Second;
			time.Minutes = (uint)value.Minute;
			time.Hours = (uint)value.Hour;
			// The time is written before the date. The two native writes are separate calls, not
			// one combined update.
			g_Set_settings_version_ephemeris_time (time.data);
			g_Set_settings_version_ephemeris_date ((int)xLinkDate.data);
		}

		/// <summary>
		/// Returns today's date with the stored ephemeris hours, minutes and seconds. The stored
		/// date and milliseconds are not used.
		/// </summary>
		public DateTime Get_settings_version_ephemeris_time ()
		{
			DateTime today = DateTime.Today;
			xLink_Time xLinkTime = new xLink_Time ();
			xLinkTime.data = g_Get_settings_version_ephemeris_time ();
			// TimeSpan is built from hours, minutes and seconds only, so any stored milliseconds
			// are dropped here, although Get_settings_version_ephemeris_date keeps them.
			TimeSpan time = new TimeSpan ((int)xLinkTime.Hours, (int)xLinkTime.Minutes, (int)xLinkTime.Seconds);
			return today.Date + time;
		}

		/// <summary>
		/// Stores only the time word; the ephemeris date stays as it was.
		/// </summary>
		public void Set_settings_version_ephemeris_time (DateTime value)
		{
			xLink_Time xLinkTime = new xLink_Time ();
			xLinkTime.Milliseconds = (uint)value.Millisecond;
			xLinkTime.Seconds = (uint)value.Second;
			xLinkTime.Minutes = (uint)value.Minute;
			xLinkTime.Hours = (uint)value.Hour;
			g_Set_settings_version_ephemeris_time (xLinkTime.data);
		}

		public byte Get_settings_version_fts_done ()
		{
			return g_Get_settings_version_fts_done ();
		}

		public void Set_settings_version_fts_done (byte value)
		{
			g_Set_settings_version_fts_done (value);
		}

		/// <summary>
		/// Builds a DateTime for today at the stored alarm time. The alarm date field is not
		/// consulted; Get_settings_alarms_date reads it separately.
		/// </summary>
		public DateTime Get_settings_alarms_time (uint alarmIndex)
		{
			DateTime date = DateTime.Today;
			xLink_Time xLinkTime = new xLink_Time ();
			xLinkTime.data = g_Get_settings_alarms_time (alarmIndex);
			// The Add calls carry overflow into the next day instead of throwing. For example,
			// stored hours of 25 give tomorrow at 01:00.
			date = date.Date.AddHours (xLinkTime.Hours).AddMinutes (xLinkTime.Minutes).AddSeconds (xLinkTime.Seconds).AddMilliseconds (xLinkTime.Milliseconds);
			return date;
		}

		/// <summary>
		/// Stores only the hour and minute of the DateTime; its date part is ignored. Example:
		/// 07:45 packs to (45 &lt;&lt; 16) | (7 &lt;&lt; 22) = 32309248.
		/// </summary>
		public void Set_settings_alarms_time (uint alarmIndex, DateTime value)
		{
			xLink_Time xLinkTime = new xLink_Time ();
			xLinkTime.Milliseconds = 0; //Cynovex App does not deal with Milliseconds
			xLinkTime.Seconds = 0;      //Cynovex App does not deal with Seconds
			// Minutes and hours are set after the zero fields, on a word that starts at zero,
			// which the OR-based setters in xLink_Time rely on.
			xLinkTime.Minutes = (uint)value.Minute;
			xLinkTime.Hours = (uint)value.Hour;
			g_Set_settings_alarms_time (alarmIndex, xLinkTime.data);
		}

		public byte Get_settings_alarms_enableFlag (uint alarmIndex)
		{
			return g_Get_settings_alarms_enableFlag (alarmIndex);
		}

		public void Set_settings_alarms_enableFlag (uint alarmIndex, byte value)
		{
			g_Set_settings_alarms_enableFlag (alarmIndex, value);
		}

		/// <summary>
		/// Unpacks the alarm date word with the same month/day/year parse as the birth date, but
		/// without the zero-year default or a catch, so an unparsable word throws to the caller.
		/// </summary>
		public DateTime Get_settings_alarms_date (uint alarmIndex)
		{
			xLink_Date xLinkDate = new xLink_Date ();
			xLinkDate.data = (uint)g_Get_settings_alarms_date (alarmIndex);
			return Convert.ToDateTime (xLinkDate.Month.ToString () + "/" + xLinkDate.Day.ToString () + "/" + xLinkDate.Year.ToString (), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Packs day, month and year exactly as Set_settings_user_birthDate does, then passes the
		/// word with the alarm index.
		/// </summary>
		public void Set_settings_alarms_date (uint alarmIndex, DateTime value)
		{
			xLink_Date xLinkDate = new xLink_Date ();
			xLinkDate.Day = (uint)value.Day;
			xLinkDate.Month = (uint)value.Month;
			xLinkDate.Year = (uint)value.Year;
			g_Set_settings_alarms_date (alarmIndex, (int)xLinkDate.data);
		}

		/// <summary>
		/// The day-of-week mask and the feedback value cross as raw bytes; their bit meanings are
		/// not interpreted here.
		/// </summary>
		public byte Get_settings_alarms_DOWMask (uint alarmIndex)
		{
			return g_Get_settings_alarms_DOWMask (alarmIndex);
		}

		public void Set_settings_alarms_DOWMask (uint alarmIndex, byte value)
		{
			g_Set_settings_alarms_DOWMask (alarmIndex, value);
		}

		public byte Get_settings_alarms_feedBack (uint alarmIndex)
		{
			return g_Get_settings_alarms_feedBack (alarmIndex);
		}

		public void Set_settings_alarms_feedBack (uint alarmIndex, byte value)
		{
			g_Set_settings_alarms_feedBack (alarmIndex, value);
		}

		/// <summary>
		/// The WorkoutProfile value is cast to uint and used as the native profile index without a
		/// range check.
		/// </summary>
		public byte Get_settings_workoutProfiles_sensors_GPS (WorkoutProfile profIndex)
		{
			return g_Get_settings_workoutProfiles_sensors_GPS ((uint)profIndex);
		}

		public void Set_settings_workoutProfiles_sensors_GPS (WorkoutProfile profIndex, byte value)
		{
			g_Set_settings_workoutProfiles_sensors_GPS ((uint)profIndex, value);
		}

		/// <summary>
		/// Wraps the profile's display flags byte in GlobalDisplayPageFlags through Register; the
		/// setter writes that Register byte back.
		/// </summary>
		public GlobalDisplayPageFlags Get_settings_workoutProfiles_display_flags (WorkoutProfile profile)
		{
			GlobalDisplayPageFlags xLinkFlags = new GlobalDisplayPageFlags ();
			xLinkFlags.Register = g_Get_settings_workoutProfiles_display_flags ((int)profile);
			return xLinkFlags;
		}

		public void Set_settings_workoutProfiles_display_flags (WorkoutProfile profile, GlobalDisplayPageFlags value)
		{
			g_Set_settings_workoutProfiles_display_flags ((int)profile, value.Register);
		}

		/// <summary>
		/// Returns a DisplayPageFlags wrapping the byte for one page of one profile. Both indexes
		/// are cast from their enums to int.
		/// </summary>
		public DisplayPageFlags Get_settings_workoutProfiles_display_pages_flags (WorkoutProfile profile, DisplayPageIndex pageIndex)
		{
			DisplayPageFlags xLinkFlags = new DisplayPageFlags ();
			xLinkFlags.Register = g_Get_settings_workoutProfiles_display_pages_flags ((int)profile, (int)pageIndex);
			return xLinkFlags;
		}

		public void Set_settings_workoutProfiles_display_pages_flags (WorkoutProfile profile, DisplayPageIndex pageIndex, DisplayPageFlags value)
		{
			g_Set_settings_workoutProfiles_display_pages_flags ((int)profile, (int)pageIndex, value.Register);
		}

		/// <summary>
		/// Addresses one line of one page of one profile. The raw byte is cast to
		/// DisplayPageLineItem without validation.
		/// </summary>
		public DisplayPageLineItem Get_settings_workoutProfiles_display_pages_lineItems (WorkoutProfile profile, DisplayPageIndex displayPage, DisplayPageLineIndex lineItem)
		{
			return (Cynovex.DisplayPageLineItem)g_Get_settings_workoutProfiles_display_pages_lineItems ((int)profile, (int)displayPage, (int)lineItem);
		}

		public void Set_settings_workoutProfiles_display_pages_lineItems (WorkoutProfile profile, DisplayPageIndex displayPage, DisplayPageLineIndex lineItem, DisplayPageLineItem value)
		{
			// The line item is narrowed to byte, so only enum values 0–255 survive the write.
			g_Set_settings_workoutProfiles_display_pages_lineItems ((int)profile, (int)displayPage, (int)lineItem, (byte)value);
		}

		/// <summary>
		/// The eat, drink, run/walk, target and pace alerts below forward per-profile ints
		/// unchanged. Their units are whatever the native settings define.
		/// </summary>
		public int Get_settings_workoutProfiles_alert_eat_timeout (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_eat_timeout ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_eat_timeout (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_eat_timeout ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_eat_eatAlertEN (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_eat_eatAlertEN ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_eat_eatAlertEN (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_eat_eatAlertEN ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_drink_timeout (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_drink_timeout ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_drink_timeout (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_drink_timeout ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_drink_drinkAlertEN (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_drink_drinkAlertEN ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_drink_drinkAlertEN (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_drink_drinkAlertEN ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_runWalk_runTime (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_runWalk_runTime ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_runWalk_runTime (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_runWalk_runTime ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_runWalk_walkTime (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_runWalk_walkTime ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_runWalk_walkTime (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_runWalk_walkTime ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_runWalk_runwalkAlertEN (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_runWalk_runwalkAlertEN ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_runWalk_runwalkAlertEN (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_runWalk_runwalkAlertEN ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_targetTime_time (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_targetTime_time ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_targetTime_time (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_targetTime_time ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_targetTime_outbackEN (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_targetTime_outbackEN ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_targetTime_outbackEN (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_targetTime_outbackEN ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_targetTime_timeAlertEN (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_targetTime_timeAlertEN ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_targetTime_timeAlertEN (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_targetTime_timeAlertEN ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_targetDistance_distance (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_targetDistance_distance ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_targetDistance_distance (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_targetDistance_distance ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_targetDistance_outbackEN (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_targetDistance_outbackEN ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_targetDistance_outbackEN (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_targetDistance_outbackEN ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_targetDistance_distanceAlertEN (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_targetDistance_distanceAlertEN ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_targetDistance_distanceAlertEN (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_targetDistance_distanceAlertEN ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_pacespeed_pace_target (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_pacespeed_pace_target ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_pacespeed_pace_target (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_pacespeed_pace_target ((uint)profile, value);
		}

		public int Get_settings_workoutProfiles_alert_pacespeed_pace_range (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_pacespeed_pace_range ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_pacespeed_pace_range (WorkoutProfile profile, int value)
		{
			g_Set_settings_workoutProfiles_alert_pacespeed_pace_range ((uint)profile, value);
		}

		/// <summary>
		/// The speed target and speed range use long on both sides, matching the Int64 native
		/// signatures.
		/// </summary>
		public long Get_settings_workoutProfiles_alert_pacespeed_speed_target (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_pacespeed_speed_target ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_pacespeed_speed_target (WorkoutProfile profile, long value)
		{
			g_Set_settings_workoutProfiles_alert_pacespeed_speed_target ((uint)profile, value);
		}

		public long Get_settings_workoutProfiles_alert_pacespeed_speed_range (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_pacespeed_speed_range ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_pacespeed_speed_range (WorkoutProfile profile, long value)
		{
			g_Set_settings_workoutProfiles_alert_pacespeed_speed_range ((uint)profile, value);
		}

		/// <summary>
		/// The pace/speed mode and its alert enable cross as bytes rather than ints, unlike the
		/// other alert enables.
		/// </summary>
		public byte Get_settings_workoutProfiles_alert_pacespeed_mode (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_pacespeed_mode ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_pacespeed_mode (WorkoutProfile profile, byte value)
		{
			g_Set_settings_workoutProfiles_alert_pacespeed_mode ((uint)profile, value);
		}

		public byte Get_settings_workoutProfiles_alert_pacespeed_pacespeedAlertEN (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_pacespeed_pacespeedAlertEN ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_pacespeed_pacespeedAlertEN (WorkoutProfile profile, byte value)
		{
			g_Set_settings_workoutProfiles_alert_pacespeed_pacespeedAlertEN ((uint)profile, value);
		}

		public byte Get_settings_workoutProfiles_alert_feedBack (WorkoutProfile profile)
		{
			return g_Get_settings_workoutProfiles_alert_feedBack ((uint)profile);
		}

		public void Set_settings_workoutProfiles_alert_feedBack (WorkoutProfile profIndex, byte value)
		{
			g_Set_settings_workoutProfiles_alert_feedBack ((uint)profIndex, value);
		}

		/// <summary>
		/// Wraps the profile's hands-free byte in a new HandsFreeFlags through Register;
		/// Set_settings_workoutProfiles_handsFree_flags writes Register back.
		/// </summary>
		public HandsFreeFlags Get_settings_workoutProfiles_handsFree_flags (WorkoutProfile profIndex)
		{
			HandsFreeFlags xLinkFlags = new HandsFreeFlags ();
			xLinkFlags.Register = g_Get_settings_workoutProfiles_handsFree_flags ((uint)profIndex);
			return xLinkFlags;
		}

		public void Set_settings_workoutProfiles_handsFree_flags (WorkoutProfile profIndex, HandsFreeFlags value)
		{
			g_Set_settings_workoutProfiles_handsFree_flags ((uint)profIndex, value.Register);
		}

		/// <summary>
		/// The auto-lap and auto-stop/resume values below are per-profile ints passed without
		/// scaling.
		/// </summary>
		public int Get_settings_workoutProfiles_handsFree_autoLapDistance (WorkoutProfile profIndex)
		{
			return g_Get_settings_workoutProfiles_handsFree_autoLapDistance ((uint)profIndex);
		}

		public void Set_settings_workoutProfiles_handsFree_autoLapDistance (WorkoutProfile profIndex, int value)
		{
			g_Set_settings_workoutProfiles_handsFree_autoLapDistance ((uint)profIndex, value);
		}

		public int Get_settings_workoutProfiles_handsFree_autoStopResumeThreshold (WorkoutProfile profIndex)
		{
			return g_Get_settings_workoutProfiles_handsFree_autoStopResumeThreshold ((uint)profIndex);
		}

		public void Set_settings_workoutProfiles_handsFree_autoStopResumeThreshold (WorkoutProfile profIndex, int value)
		{
			g_Set_settings_workoutProfiles_handsFree_autoStopResumeThreshold ((uint)profIndex, value);
		}

		public int Get_settings_workoutProfiles_handsFree_autoStopResumeGracePeriod (WorkoutProfile profIndex)
		{
			return g_Get_settings_workoutProfiles_handsFree_autoStopResumeGracePeriod ((uint)profIndex);
		}

		public void Set_settings_workoutProfiles_handsFree_autoStopResumeGracePeriod (WorkoutProfile profIndex, int value)
		{
			g_Set_settings_workoutProfiles_handsFree_autoStopResumeGracePeriod ((uint)profIndex, value);
		}

		public int Get_settings_workoutProfiles_handsFree_autoLapTime (WorkoutProfile profIndex)
		{
			return g_Get_settings_workoutProfiles_handsFree_autoLapTime ((uint)profIndex);
		}

		public void Set_settings_workoutProfiles_handsFree_autoLapTime (WorkoutProfile profIndex, int value)
		{
			g_Set_settings_workoutProfiles_handsFree_autoLapTime ((uint)profIndex, value);
		}

		/// <summary>
		/// The repetition count is forwarded as stored; no range is enforced here.
		/// </summary>
		public int Get_settings_workoutProfiles_interval_reptitions (WorkoutProfile profIndex)
		{
			return g_Get_settings_workoutProfiles_interval_reptitions ((uint)profIndex);
		}

		public void Set_settings_workoutProfiles_interval_reptitions (WorkoutProfile profIndex, int value)
		{
			g_Set_settings_workoutProfiles_interval_reptitions ((uint)profIndex, value);
		}

		/// <summary>
		/// The native int is cast to IntervalSegmentMode unchecked, while the setter narrows the
		/// mode to byte.
		/// </summary>
		public IntervalSegmentMode Get_settings_workoutProfiles_interval_segments_flags (WorkoutProfile profIndex, IntervalSegment segIndex)
		{
			return (IntervalSegmentMode)g_Get_settings_workoutProfiles_interval_segments_flags ((uint)profIndex, (uint)segIndex);
		}

		public void Set_settings_workoutProfiles_interval_segments_flags (WorkoutProfile profIndex, IntervalSegment segIndex, IntervalSegmentMode value)
		{
			g_Set_settings_workoutProfiles_interval_segments_flags ((uint)profIndex, (uint)segIndex, (byte)value);
		}

		public int Get_settings_workoutProfiles_interval_segments_distance (WorkoutProfile profIndex, IntervalSegment segIndex)
		{
			return g_Get_settings_workoutProfiles_interval_segments_distance ((uint)profIndex, (uint)segIndex);
		}

		/// <summary>
		/// The distance is written as uint but read back as int, so stored values above
		/// int.MaxValue read back negative.
		/// </summary>
		public void Set_settings_workoutProfiles_interval_segments_distance (WorkoutProfile profIndex, IntervalSegment segIndex, uint value)
		{
			g_Set_settings_workoutProfiles_interval_segments_distance ((uint)profIndex, (uint)segIndex, value);
		}

		public int Get_settings_workoutProfiles_interval_segments_time (WorkoutProfile profIndex, IntervalSegment segIndex)
		{
			return g_Get_settings_workoutProfiles_interval_segments_time ((uint)profIndex, (uint)segIndex);
		}

		public void Set_settings_workoutProfiles_interval_segments_time (WorkoutProfile profIndex, IntervalSegment segIndex, uint value)
		{
			g_Set_settings_workoutProfiles_interval_segments_time ((uint)profIndex, (uint)segIndex, value);
		}

		/// <summary>
		/// Timer feedback, repeat and time are global values with no profile index.
		/// </summary>
		public int Get_settings_timer_feedBack ()
		{
			return g_Get_settings_timer_feedBack ();
		}

		public void Set_settings_timer_feedBack (int value)
		{
			g_Set_settings_timer_feedBack (value);
		}

		public byte Get_settings_timer_repeat ()
		{
			return g_Get_settings_timer_repeat ();
		}

		public void Set_settings_timer_repeat (byte value)
		{
			g_Set_settings_timer_repeat (value);
		}

		public int Get_settings_timer_time ()
		{
			return g_Get_settings_timer_time ();
		}

		public void Set_settings_timer_time (int value)
		{
			g_Set_settings_timer_time (value);
		}

		/// <summary>
		/// Reads and writes the stored CRC field directly. No checksum is computed or checked in
		/// these accessors.
		/// </summary>
		public int Get_settings_crc ()
		{
			return g_Get_settings_crc ();
		}

		public void Set_settings_crc (int value)
		{
			g_Set_settings_crc (value);
		}

		/// <summary>
		/// Computes a CRC-32 over the first size bytes of buf, starting from the running value crc.
		/// This lets a caller feed the result of one call into the next to cover data in pieces.
		/// </summary>
		public int GenerateCRC32 (int crc, byte[] buf, int size)
		{
			return crc32 (crc, buf, size);
		}

		public byte Get_settings_multisport_sports (SportIndex sportIndex)
		{
			return g_Get_settings_multisport_sports ((uint)sportIndex);
		}

		public void Set_settings_multisport_sports (SportIndex sportIndex, byte value)
		{
			g_Set_settings_multisport_sports ((uint)sportIndex, value);
		}

		/// <summary>
		/// The getter wraps the flags byte in MultisportFlags, while Set_settings_Multisports_flags
		/// takes the raw byte, so callers pass Register when writing back.
		/// </summary>
		public MultisportFlags Get_settings_Multisports_flags ()
		{
			MultisportFlags xLinkFlags = new MultisportFlags ();
			xLinkFlags.Register = g_Get_settings_Multisports_flags ();
			return xLinkFlags;
		}

		public void Set_settings_Multisports_flags (byte value)
		{
			g_Set_settings_Multisports_flags (value);
		}

		public int Get_settings_globalflags_systemunits ()
		{
			return g_Get_settings_globalflags_systemunits ();
		}

		/// <summary>
		/// One system unit choice overwrites all five unit fields: system, distance, pace, speed
		/// and altitude. The single-field setters below can then make them differ again.
		/// </summary>
		public void Set_settings_globalflags_systemunits (int value)
		{
			// The system field is written first, then the four derived fields, all with the same
			// value.
			g_Set_settings_globalflags_systemunits (value);
			g_Set_settings_globalflags_distanceunits (value);
			g_Set_settings_globalflags_paceunits (value);
			g_Set_settings_globalflags_speedunits (value);
			g_Set_settings_globalflags_altitudeunits (value);
		}

		/// <summary>
		/// Reads only the distance part, which may differ from the system units after a call to
		/// Set_settings_globalflags_distanceunits.
		/// </summary>
		public int Get_settings_globalflags_distanceunits ()
		{
			return g_Get_settings_globalflags_distanceunits ();
		}

		public void Set_settings_globalflags_distanceunits (int value)
		{
			g_Set_settings_globalflags_distanceunits (value);
		}

		public int Get_settings_globalflags_paceunits ()
		{
			return g_Get_settings_globalflags_paceunits ();
		}

		public void Set_settings_globalflags_paceunits (int value)
		{
			g_Set_settings_globalflags_paceunits (value);
		}

		public int Get_settings_globalflags_speedunits ()
		{
			return g_Get_settings_globalflags_speedunits ();
		}

		public void Set_settings_globalflags_speedunits (int value)
		{
			g_Set_settings_globalflags_speedunits (value);
		}

		public int Get_settings_globalflags_altitudeunits ()
		{
			return g_Get_settings_globalflags_altitudeunits ();
		}

		public void Set_settings_globalflags_altitudeunits (int value)
		{
			g_Set_settings_globalflags_altitudeunits (value);
		}

		/// <summary>
		/// The chime, beep, tap, language, backlight and contrast parts below each forward one int
		/// in each direction.
		/// </summary>
		public int Get_settings_globalflags_hourlychime ()
		{
			return g_Get_settings_globalflags_hourlychime ();
		}

		public void Set_settings_globalflags_hourlychime (int value)
		{
			g_Set_settings_globalflags_hourlychime (value);
		}

		public int Get_settings_globalflags_buttonbeep ()
		{
			return g_Get_settings_globalflags_buttonbeep ();
		}

		public void Set_settings_globalflags_buttonbeep (int value)
		{
			g_Set_settings_globalflags_buttonbeep (value);
		}

		public int Get_settings_globalflags_tapenabled ()
		{
			return g_Get_settings_globalflags_tapenabled ();
		}

		public void Set_settings_globalflags_tapenabled (int value)
		{
			g_Set_settings_globalflags_tapenabled (value);
		}

		public int Get_settings_globalflags_tapsensitivity ()
		{
			return g_Get_settings_globalflags_tapsensitivity ();
		}

		public void Set_settings_globalflags_tapsensitivity (int value)
		{
			g_Set_settings_globalflags_tapsensitivity (value);
		}

		public int Get_settings_globalflags_languageindex ()
		{
			return g_Get_settings_globalflags_languageindex ();
		}

		public void Set_settings_globalflags_languageindex (int value)
		{
			g_Set_settings_globalflags_languageindex (value);
		}

		public int Get_settings_globalflags_indiglo ()
		{
			return g_Get_settings_globalflags_indiglo ();
		}

		public void Set_settings_globalflags_indiglo (int value)
		{
			g_Set_settings_globalflags_indiglo (value);
		}

		public int Get_settings_globalflags_contrast ()
		{
			return g_Get_settings_globalflags_contrast ();
		}

		public void Set_settings_globalflags_contrast (int value)
		{
			g_Set_settings_globalflags_contrast (value);
		}

		/// <summary>
		/// The race mode accessors take a plain int profile index rather than a WorkoutProfile, and
		/// pass it on unchanged.
		/// </summary>
		public int Get_settings_workoutProfiles_raceMode_distance (int profIndex)
		{
			return g_Get_settings_workoutProfiles_raceMode_distance (profIndex);
		}

		public void Set_settings_workoutProfiles_raceMode_distance (int profIndex, int value)
		{
			g_Set_settings_workoutProfiles_raceMode_distance (profIndex, value);
		}

		public int Get_settings_workoutProfiles_raceMode_enableFlag (int profIndex)
		{
			return g_Get_settings_workoutProfiles_raceMode_enableFlag (profIndex);
		}

		public void Set_settings_workoutProfiles_raceMode_enableFlag (int profIndex, int value)
		{
			g_Set_settings_workoutProfiles_raceMode_enableFlag (profIndex, value);
		}

		public int Get_settings_workoutProfiles_raceMode_mode (int profIndex)
		{
			return g_Get_settings_workoutProfiles_raceMode_mode (profIndex);
		}

		public void Set_settings_workoutProfiles_raceMode_mode (int profIndex, int value)
		{
			g_Set_settings_workoutProfiles_raceMode_mode (profIndex, value);
		}

		public int Get_settings_workoutProfiles_raceMode_unit (int profIndex)
		{
			return g_Get_settings_workoutProfiles_raceMode_unit (profIndex);
		}

		public void Set_settings_workoutProfiles_raceMode_unit (int profIndex, int value)
		{
			g_Set_settings_workoutProfiles_raceMode_unit (profIndex, value);
		}

		/// <summary>
		/// The time and date format parts are ints whose values are defined by the native settings.
		/// </summary>
		public int Get_settings_globalflags_timeformat ()
		{
			return g_Get_settings_globalflags_timeformat ();
		}

		public void Set_settings_globalflags_timeformat (int value)
		{
			g_Set_settings_globalflags_timeformat (value);
		}

		public int Get_settings_globalflags_dateformat ()
		{
			return g_Get_settings_globalflags_dateformat ();
		}

		public void Set_settings_globalflags_dateformat (int value)
		{
            g_Set_settings_globalflags_dateformat(value);
		}


        /// <summary>
        /// Same conversion as Set_settings_user_height(int), but the caller supplies the unit, so
        /// the stored height unit flag is neither read nor changed. A caller can therefore store a
        /// height before or after changing that flag.
        /// </summary>
        public void Set_settings_user_height(int value, SystemUnits heightUnits)
        {
            //Assumption: Inputs are always in inches if SYSTEM_UNITS_STANDARD and in CM if SYSTEM_UNITS_METRIC
            if (heightUnits == SystemUnits.SYSTEM_UNITS_STANDARD)
            {
                // Example: 70 with standard units gives 17780; with metric units, 178 gives 17800.
                value = Convert.ToInt32(value * 2.54 * 100);
            }
            else
            {
                value = Convert.ToInt32(value * 100);
            }
            g_Set_settings_user_height(value);
        }

        /// <summary>
        /// The autoScroll accessors take an int profile index, like the race mode ones.
        /// </summary>
        public void Set_settings_workoutProfiles_display_flags_autoScrollEN(int profIndex, int value)
        {
            g_Set_settings_workoutProfiles_display_flags_autoScrollEN(profIndex,value);
        }

        public int Get_settings_workoutProfiles_display_flags_autoScrollEN(int profIndex)
        {
            return g_Get_settings_workoutProfiles_display_flags_autoScrollEN(profIndex);
        }

        public void Set_settings_workoutProfiles_display_flags_autoScrollSpeed(int profIndex, int value)
        {
            g_Set_settings_workoutProfiles_display_flags_autoScrollSpeed(profIndex, value);
        }

        public int Get_settings_workoutProfiles_display_flags_autoScrollSpeed(int profIndex)
        {
            return g_Get_settings_workoutProfiles_display_flags_autoScrollSpeed(profIndex);
        }

        /// <summary>
        /// Reads XLINK_VERSION_LEN bytes and decodes them as UTF-8. Unlike the bootloader getter,
        /// this returns a string.
        /// </summary>
        public string Get_settings_version_platform()
        {
            var ptrVersion = Marshal.AllocHGlobal(XLINK_VERSION_LEN);
            g_Get_settings_version_platform (ptrVersion);
            byte[] Version = new byte[XLINK_VERSION_LEN];
            Marshal.Copy (ptrVersion, Version, 0, XLINK_VERSION_LEN);
            Marshal.FreeHGlobal (ptrVersion);
            // All bytes are decoded, so zero padding after the text stays in the string as '\0'
            // characters.
            return Encoding.UTF8.GetString (Version);
		}

		/// <summary>
		/// Has the native side combine the settings from the two paths and returns the resulting
		/// image as a managed array of the native image size. The native int result is not passed
		/// on.
		/// </summary>
		public byte[] CopySettingsFromFile (string FromSourcePath, string ToSourcePath)
		{
			int settingsBinarySize = g_GetSettingsSize ();
			IntPtr ptrSettingsData = Marshal.AllocHGlobal (settingsBinarySize);
			// The native side writes the combined image into the unmanaged block, which must be at
			// least the native image size.
			g_CopySettingsFromFile (FromSourcePath, ToSourcePath, ptrSettingsData);
			byte[] settingsData = new byte[settingsBinarySize];
			Marshal.Copy (ptrSettingsData, settingsData, 0, settingsBinarySize);
			Marshal.FreeHGlobal (ptrSettingsData);
			return settingsData;
		}

		/// <summary>
		/// Works like CopySettingsFromFile but on in-memory images. The result is always the
		/// current native image size, whatever the lengths of the two input arrays.
		/// </summary>
		public byte[] CopySettingsFromData (byte[] OldWatchSet, byte[] CurrentWatchSet)
		{
			int settingsBinarySize = g_GetSettingsSize ();
			IntPtr ptrSettingsData = Marshal.AllocHGlobal (settingsBinarySize);
			// The old settings are the source and the current settings the destination, so the
			// old settings are carried onto the current image.
			g_CopySettingsFromData (OldWatchSet, CurrentWatchSet, ptrSettingsData);
			byte[] settingsData = new byte[settingsBinarySize];
			Marshal.Copy (ptrSettingsData, settingsData, 0, settingsBinarySize);
			Marshal.FreeHGlobal (ptrSettingsData);
			return settingsData;
		}

		#region Bitwise Structures
		/// <summary>
		/// One 32-bit date word: day in bits 0–4 (0–31), month in bits 5–8 (0–15) and year in bits
		/// 9–31 (0–8388607). Each setter clears its own bits before inserting the new value, so the
		/// fields can be set in any order.
		/// </summary>
		private struct xLink_Date
        {
            public UInt32 data;

            public UInt32 Day
			{
				get
				{
					// Masking with 0x1F keeps the five day bits. Example: 1016431 & 0x1F = 15.
					return (data & (UInt32)0x1F);
				}
				set
				{
					// The value is masked to five bits before insertion, so a day of 33 would be
					// stored as 1.
					data = (data & ~(UInt32)0x1F) | (value & (UInt32)0x1F);
				}
			}

			public UInt32 Month
			{
				get
				{
					// Example: (1016431 >> 5) & 0xF = 31763 & 15 = 3.
					return (data >> 5) & (UInt32)0xF;
				}

				set
				{
					// Clears bits 5–8 and inserts the low four bits of the value, leaving day and
					// year untouched.
					data = (data & ~((UInt32)0xF << 5)) | ((value & 0xF) << 5);
				}
			}

			public UInt32 Year
			{
				get
				{
					// Example: 1016431 >> 9 = 1985. The 23-bit mask keeps the result within the
					// year field.
					return (data >> 9) & 0x7FFFFF;
				}

				set
				{
					// Clears bits 9–31 and inserts the value masked to 23 bits. Together with the
					// day and month setters this fills the whole word.
					data = (data & ~((UInt32)0x7FFFFF << 9)) | ((value & 0x7FFFFF) << 9);
				}
			}
		};

		/// <summary>
		/// One 64-bit time word: milliseconds in bits 0–9, seconds in bits 10–15, minutes in bits
		/// 16–21 and hours from bit 22 upward. Example: 14:30:05.250 packs to 250 + (5 &lt;&lt; 10)
		/// + (30 &lt;&lt; 16) + (14 &lt;&lt; 22) = 60691706.
		/// </summary>
		private struct xLink_Time
        {
            public UInt64 data;

            /// <summary>
            /// The ten millisecond bits hold 0–1023, so values from 1000 to 1023 can be stored but
            /// make the DateTime constructor throw when read.
            /// </summary>
            public UInt64 Milliseconds
			{
				get
				{
					return data & 0x3FF;
				}
				set
				{
					// Writes the value masked to 10 bits into the low bits. The callers set
					// milliseconds first, on a freshly created zero struct.
					data = (data & ~(UInt32)0x3FF) | (value & 0x3FF);
				}
			}

			public UInt64 Seconds
			{
				get
				{
					// Six bits at offset 10 give seconds 0–63. Example: (60691706 >> 10) & 0x3F =
					// 5.
					return (data >> 10) & 0x3F;
				}
				set
				{
					// Sets bits by OR only, without clearing or masking. The packed word is
					// correct only when the field starts at zero and the value fits its six bits,
					// as in the callers, which set each field once on a new struct.
					data = data | value << 10;
				}
			}

			public UInt64 Minutes
			{
				get
				{
					// Six bits at offset 16 give minutes 0–63. Example: (60691706 >> 16) & 0x3F =
					// 30.
					return (data >> 16) & 0x3F;
				}
				set
				{
					// Like the seconds setter, this ORs into the word, so it assumes bits 16–21
					// are still zero and the minute is below 64.
					data = data | value << 16;
				}
			}

			public UInt64 Hours
			{
				get
				{
					// The 42-bit mask covers bits 22–63, so hours occupy the rest of the word.
					// Example: 60691706 >> 22 = 14.
					return (data >> 22) & 0x3FFFFFFFFFF;
				}
				set
				{
                    // ORs the shifted hour into a word whose hour bits must still be zero. Hours
                    // from a DateTime (0–23) always fit.
                    data = data | value << 22;
				}
			}
		}
		#endregion
	}
}
