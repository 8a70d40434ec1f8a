using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using MvvmCross.Platform;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Cynovex.Code.Model.ServiceAccessLayer
{
    /// <summary>
    /// The cloud server's web API at TIConstants.ServerURL: account, profile, watches and their
    /// settings backups, workouts, firmware and GPS files, and the fitness sites' token exchange.
    /// Calls of the signed-in user send AuthToken, which log-in, account verification and password
    /// reset set and log-out clears. A call never throws: it answers a WebServiceResult.
    /// </summary>
    public class CynovexWebService
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings
        {
            NullValueHandling = NullValueHandling.Ignore,
            ContractResolver = new CamelCasePropertyNamesContractResolver()
        };

        public static string AuthToken { get; set; }

        public Task<WebServiceResult<string>> SignUpAsync(string userName, string email, string password)
        {
            return Send<string>(HttpMethod.Post, "/api/accounts", new { userName, email, password });
        }

        public Task<WebServiceResult<WebUserProfile>> VerifyAccountAsync(string email, string pin)
        {
            return SignIn("/api/accounts/verify", new { email, pin });
        }

        public Task<WebServiceResult<WebUserProfile>> LogInAsync(string email, string password)
        {
            return SignIn("/api/sessions", new { email, password });
        }

        public async Task<WebServiceResult<string>> LogOutAsync()
        {
            var result = await Send<string>(HttpMethod.Delete, "/api/sessions");
            AuthToken = null;
            return result;
        }

        public Task<WebServiceResult<string>> ForgotPasswordAsync(string email)
        {
            return Send<string>(HttpMethod.Post, "/api/password/forgot", new { email });
        }

        public Task<WebServiceResult<string>> VerifyPasswordPinAsync(string email, string pin)
        {
            return Send<string>(HttpMethod.Post, "/api/password/verify-pin", new { email, pin });
        }

        public Task<WebServiceResult<WebUserProfile>> ResetPasswordAsync(string email, string pin, string password)
        {
            return SignIn("/api/password/reset", new { email, pin, password });
        }

        public Task<WebServiceResult<string>> ChangePasswordAsync(string currentPassword, string newPassword)
        {
            return Send<string>(HttpMethod.Put, "/api/password", new { currentPassword, newPassword });
        }

        public Task<WebServiceResult<WebUserProfile>> SaveProfileAsync(WebUserProfile profile)
        {
            return Send<WebUserProfile>(HttpMethod.Put, "/api/profile", profile);
        }

        public Task<WebServiceResult<List<WebWatch>>> GetWatchesAsync()
        {
            return Send<List<WebWatch>>(HttpMethod.Get, "/api/watches");
        }

        /// <summary>Registers the watch, or updates the given fields if the user already has it.</summary>
        public Task<WebServiceResult<WebWatch>> RegisterWatchAsync(string uniqueId, string name, string model, string firmwareVersion)
        {
            return Send<WebWatch>(HttpMethod.Post, "/api/watches", new { uniqueId, name, model, firmwareVersion });
        }

        /// <summary>Renames the watch and, if given, records its firmware version.</summary>
        public Task<WebServiceResult<WebWatch>> UpdateWatchAsync(string uniqueId, string name, string firmwareVersion = null)
        {
            return Send<WebWatch>(HttpMethod.Put, "/api/watches/" + Uri.EscapeDataString(uniqueId), new { name, firmwareVersion });
        }

        /// <summary>Removes the watch, its settings backup and its workouts from the account.</summary>
        public Task<WebServiceResult<string>> RemoveWatchAsync(string uniqueId)
        {
            return Send<string>(HttpMethod.Delete, "/api/watches/" + Uri.EscapeDataString(uniqueId));
        }

        public Task<WebServiceResult<string>> BackupWatchSettingsAsync(string uniqueId, byte[] settingsFile)
        {
            var content = new ByteArrayContent(settingsFile ?? new byte[0]);
            content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            return Send<string>(HttpMethod.Put, "/api/watches/" + Uri.EscapeDataString(uniqueId) + "/settings", content);
        }

        /// <summary>The last settings backup of that watch of the user (404 if none).</summary>
        public Task<WebServiceResult<byte[]>> RestoreWatchSettingsAsync(string uniqueId)
        {
            return Send<byte[]>(HttpMethod.Get, "/api/watches/" + Uri.EscapeDataString(uniqueId) + "/settings");
        }

        /// <summary>
        /// Uploads a FIT file of a registered watch; a file name the watch already uploaded answers
        /// the stored workout.
        /// </summary>
        public Task<WebServiceResult<WebWorkout>> UploadWorkoutAsync(string watchUniqueId, string fileName, byte[] fitFile)
        {
            return Send<WebWorkout>(HttpMethod.Post, "/api/workouts", new { watchUniqueId, fileName, data = Convert.ToBase64String(fitFile ?? new byte[0]) });
        }

        /// <summary>The user's workouts of one watch.</summary>
        public Task<WebServiceResult<List<WebWorkout>>> GetWorkoutsAsync(string watchUniqueId)
        {
            return Send<List<WebWorkout>>(HttpMethod.Get, "/api/workouts?watch=" + Uri.EscapeDataString(watchUniqueId));
        }

        public Task<WebServiceResult<byte[]>> DownloadWorkoutFileAsync(int workoutId)
        {
            return Send<byte[]>(HttpMethod.Get, "/api/workouts/" + workoutId + "/file");
        }

        public Task<WebServiceResult<string>> DeleteWorkoutAsync(int workoutId)
        {
            return Send<string>(HttpMethod.Delete, "/api/workouts/" + workoutId);
        }

        public Task<WebServiceResult<WebFirmware>> GetLatestFirmwareAsync(string model)
        {
            return Send<WebFirmware>(HttpMethod.Get, "/api/firmware/" + Uri.EscapeDataString(model));
        }

        /// <summary>Any file by its full URL: the firmware (WebFirmware.Url) or the app update.</summary>
        public Task<WebServiceResult<byte[]>> DownloadFileAsync(string url)
        {
            return Send<byte[]>(HttpMethod.Get, url);
        }

        /// <summary>Today's GPS ephemeris file.</summary>
        public Task<WebServiceResult<byte[]>> GetEphemerisFileAsync()
        {
            return Send<byte[]>(HttpMethod.Get, "/gps/ephemeris");
        }

        /// <summary>
        /// Exchanges the code of a fitness site's sign-in (DBFitApplications.TokenURL, ClientId,
        /// ClientSecret) for the site's access token, the Data of the answer.
        /// </summary>
        public async Task<WebServiceResult<string>> GetFitnessAccessTokenAsync(string tokenUrl, string clientId, string clientSecret, string code)
        {
            var form = new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "client_id", clientId },
                { "client_secret", clientSecret },
                { "code", code },
                { "grant_type", "authorization_code" }
            });
            var answer = await Send<JObject>(HttpMethod.Post, tokenUrl, form);
            return new WebServiceResult<string> { Success = answer.Success, StatusCode = answer.StatusCode, Message = answer.Message, Data = (string)answer.Data?["access_token"] };
        }

        async Task<WebServiceResult<WebUserProfile>> SignIn(string path, object body)
        {
            var answer = await Send<JObject>(HttpMethod.Post, path, body);
            var result = new WebServiceResult<WebUserProfile> { Success = answer.Success, StatusCode = answer.StatusCode, Message = answer.Message };
            if (answer.Success)
            {
                AuthToken = (string)answer.Data["token"];
                result.Data = answer.Data["user"]?.ToObject<WebUserProfile>();
            }
            return result;
        }

        /// <summary>
        /// A path is on the server and carries AuthToken; a full URL is sent as it is. body is an
        /// HttpContent or an object sent as JSON. A string result's Data is the server's message.
        /// </summary>
        async Task<WebServiceResult<T>> Send<T>(HttpMethod method, string path, object body = null)
        {
            var result = new WebServiceResult<T>();
            try
            {
                bool onServer = !path.StartsWith("http", StringComparison.OrdinalIgnoreCase);
                var request = new HttpRequestMessage(method, onServer ? TIConstants.ServerURL.TrimEnd('/') + path : path);
                if (onServer && !string.IsNullOrEmpty(AuthToken))
                {
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", AuthToken);
                }
                if (body != null)
                {
                    request.Content = body as HttpContent ?? new StringContent(JsonConvert.SerializeObject(body, jsonSettings), Encoding.UTF8, "application/json");
                }
                using (var response = await client.SendAsync(request))
                {
                    byte[] bytes = await response.Content.ReadAsByteArrayAsync();
                    result.StatusCode = (int)response.StatusCode;
                    result.Success = response.IsSuccessStatusCode;
                    result.Message = response.ReasonPhrase;
                    if (result.Success && typeof(T) == typeof(byte[]))
                    {
                        result.Data = (T)(object)bytes;
                    }
                    else if ((response.Content.Headers.ContentType?.MediaType ?? "").Contains("json") && bytes.Length > 0)
                    {
                        JToken json = JToken.Parse(Encoding.UTF8.GetString(bytes));
                        result.Message = (string)(json as JObject)?["message"] ?? result.Message;
                        if (result.Success)
                        {
                            result.Data = typeof(T) == typeof(string) ? (T)(object)result.Message : json.ToObject<T>();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
                Mvx.Resolve<ILoggerService>().Debug(GetType().Name + ex.StackTrace + ex.ToString());
            }
            return result;
        }
    }
}
