// Stand-in for the cloud server's storage: everything the server knows, kept in memory and, with
// --data FILE, written to that one JSON file after every change and read back at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CynovexServer
{
    public class ServerState
    {
        /// <summary>The state the running server serves (tests read and set it in the server's process).</summary>
        public static ServerState Current { get; set; }

        public Dictionary<string, Account> Accounts { get; set; } = new Dictionary<string, Account>();
        public Dictionary<string, Session> Sessions { get; set; } = new Dictionary<string, Session>();
        public List<Workout> Workouts { get; set; } = new List<Workout>();
        public int NextId { get; set; } = 1;
        public Dictionary<string, string> Firmware { get; set; } = new Dictionary<string, string> { ["M087"] = "2.1.0" };
        public string AppVersion { get; set; } = "1.1.0";
        public Dictionary<string, SiteGrant> SiteGrants { get; set; } = new Dictionary<string, SiteGrant>();
        public List<SiteUpload> SiteUploads { get; set; } = new List<SiteUpload>();

        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { WriteIndented = true };

        public static ServerState Load(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return new ServerState();
            }
            return JsonSerializer.Deserialize<ServerState>(File.ReadAllText(path), Options);
        }

        public void Save(string path)
        {
            if (!string.IsNullOrEmpty(path))
            {
                File.WriteAllText(path, JsonSerializer.Serialize(this, Options));
            }
        }
    }

    public class Account
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string Email { get; set; }
        public string PasswordHash { get; set; }
        public bool Verified { get; set; }
        public string Pin { get; set; }
        public DateTime CreatedAt { get; set; }
        public JsonObject Profile { get; set; } = new JsonObject();
        public List<WatchRecord> Watches { get; set; } = new List<WatchRecord>();
    }

    public class Session
    {
        public string Email { get; set; }
        public DateTime Expires { get; set; }
    }

    public class WatchRecord
    {
        public string UniqueId { get; set; }
        public string Name { get; set; }
        public string Model { get; set; }
        public string FirmwareVersion { get; set; }
        public byte[] SettingsBackup { get; set; }
    }

    public class Workout
    {
        public int Id { get; set; }
        public string Email { get; set; }
        public string WatchUniqueId { get; set; }
        public string FileName { get; set; }
        public byte[] Data { get; set; }
    }

    /// <summary>
    /// A fitness-site grant: an authorization code or an access token.
    /// </summary>
    public class SiteGrant
    {
        public string Kind { get; set; }
        public string Site { get; set; }
    }

    public class SiteUpload
    {
        public int Id { get; set; }
        public string Site { get; set; }
        public string Sha256 { get; set; }
    }
}
