using System;

namespace Cynovex.Code.Model.ServiceAccessLayer
{
    /// <summary>
    /// The user's profile and settings as the server stores them. Fields left null are not sent, so
    /// SaveProfileAsync changes only what is set; Email and UserId are the server's and not changed.
    /// Units, CustomSpeedUnit and CustomElevationUnit hold UserInfo.Unit values, Gender its index,
    /// Height is in cm and Weight in kg.
    /// </summary>
    public class WebUserProfile
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string Language { get; set; }
        public int? Units { get; set; }
        public int? CustomSpeedUnit { get; set; }
        public int? CustomElevationUnit { get; set; }
        public int? Gender { get; set; }
        public DateTime? BirthDate { get; set; }
        public double? Height { get; set; }
        public double? Weight { get; set; }
        public int? TimeFormat { get; set; }
        public bool? IsSetupDone { get; set; }
    }
}
