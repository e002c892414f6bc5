using System;
using System.Collections.Generic;
using JALRIVIO.JpegMini.Common.Entities;
using JALRIVIO.JpegMini.UI.AppStates;
using Newtonsoft.Json;

namespace JALRIVIO.JPEGMini.Common.Entities
{
    /// <summary>
    /// The user's optimization choices, kept in the application state and saved with it.
    /// Factory presets use ids below 2000; new ids are drawn above it.
    /// </summary>
    public sealed class YarlsPreferences
    {
        public static FullApplicationState CurrentState => FullApplicationState.CurrentState;

        /// <summary>
        /// False replaces the originals; true writes optimized copies (to OutputFolder, or beside
        /// the originals when ExportToOriginalFolder is set), resized by ExportOptionsCollection.
        /// </summary>
        public bool SaveAsNewFiles { get; set; }

        public bool ExportToOriginalFolder { get; set; }

        public string OutputFolder { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

        public CPULimit CpuLimit { get; set; } = CPULimit.MaxPower;

        /// <summary>
        /// Lets the video transcoder send its usage report.
        /// </summary>
        public bool CollectStats { get; set; } = true;

        /// <summary>
        /// The photo rows: one copy is written per option. Never empty.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public IList<ExportOption> ExportOptionsCollection { get; set; } = new List<ExportOption> { NewOption(0, ExportOptionsConstants.ExportOptionsEnum.OriginalSize, string.Empty, false) };

        /// <summary>
        /// The video row.
        /// </summary>
        public ExportOption VideoExportOption { get; set; } = NewOption(0, ExportOptionsConstants.ExportOptionsEnum.OriginalSize, string.Empty, false);

        /// <summary>
        /// The user's presets, edited in the custom sizes window.
        /// </summary>
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public IList<ExportOption> CustomOptionsCollection { get; set; } = new List<ExportOption>();

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public IList<ExportOption> CustomDefaultOptionsCollection { get; set; } = new List<ExportOption>
        {
            NewOption(1, ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge, "2048", true, "Web 2048"),
            NewOption(2, ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge, "3840", true, "4K 3840")
        };

        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public IList<ExportOption> CustomDefaultVideoOptionsCollection { get; set; } = new List<ExportOption>
        {
            NewOption(101, ExportOptionsConstants.ExportOptionsEnum.MaxShortEdge, "2160", true, "4K (2160p)"),
            NewOption(102, ExportOptionsConstants.ExportOptionsEnum.MaxShortEdge, "1080", true, "Full HD (1080p)"),
            NewOption(103, ExportOptionsConstants.ExportOptionsEnum.MaxShortEdge, "720", true, "HD (720p)")
        };

        /// <summary>
        /// Set by the current screen state; called after the preferences change so that the
        /// indicator texts follow them.
        /// </summary>
        [JsonIgnore]
        public Action ShouldPreferenceTextChange { get; set; }

        private static ExportOption NewOption(int id, ExportOptionsConstants.ExportOptionsEnum type, string value, bool isCustom, string name = null)
        {
            name = name ?? type.GetDescription();
            return new ExportOption { Id = id, CurrentType = type, Value = value, IsCustom = isCustom, Name = name, CustomFolder = name };
        }
    }
}
