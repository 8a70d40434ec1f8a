using System;
using System.Collections.Generic;
using SQLite;

namespace Cynovex.Code.Model.DataLayer
{
    /// <summary>
    /// A user who signed in on this computer; the current user is the one with IsLoggedIn.
    /// Watches is filled by IDBManagerService.GetCurrentUser.
    /// </summary>
    public class DBUsers
    {
        [PrimaryKey]
        public string UserID { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string AuthToken { get; set; }
        /// <summary>Profile, as the server's WebUserProfile: height in cm, weight in kg, units as UserInfo.Unit.</summary>
        public string Language { get; set; }
        public int Gender { get; set; }
        public DateTime? BirthDate { get; set; }
        public double Height { get; set; }
        public double Weight { get; set; }
        public int Units { get; set; }
        public int CustomSpeedUnit { get; set; }
        public int CustomElevationUnit { get; set; }
        public int TimeFormat { get; set; }
        public bool IsSetupDone { get; set; }
        public bool IsLoggedIn { get; set; }

        [Ignore]
        public List<DBWatches> Watches { get; set; }
    }
}
