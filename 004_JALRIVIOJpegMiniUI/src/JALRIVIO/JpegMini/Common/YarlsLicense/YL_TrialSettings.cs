using Newtonsoft.Json;

namespace JALRIVIO.JPEGMini.Common.YarlsLicense
{
    /// <summary>
    /// The trial sign-up kept in the preferences. IsTrial and IsExpired come from the licence alone and are never saved.
    /// </summary>
    public sealed class YL_TrialSettings
    {
        [JsonIgnore]
        public bool IsTrial { get; internal set; }

        [JsonIgnore]
        public bool IsExpired { get; internal set; }

        public string Email { get; set; }
        public string Name { get; set; }
        public bool SendNotification { get; set; }
        public string Token { get; set; }
        public bool TrialMailVerificationStarted { get; set; }
    }
}
