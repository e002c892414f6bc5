using System.Collections.Generic;
using Newtonsoft.Json;

namespace JALRIVIO.JPEGMini.Common.Statistic
{
    /// <summary>
    /// The runs of this version and the savings totals, kept in the application state.
    /// </summary>
    public sealed class AppStatistic
    {
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<OperationStatistic> StatisticCollection { get; set; } = new List<OperationStatistic>();

        /// <summary>
        /// Bytes saved by this version.
        /// </summary>
        public long TotalSaving { get; set; }

        public long TotalSavingFromPreviousVersions { get; set; }
    }
}
