namespace JALRIVIO.JPEGMini.Common.Entities
{
    /// <summary>
    /// One export setting: the resize mode and its size, the subfolder the copies go to, and
    /// whether it is a named preset. Saved with the preferences.
    /// </summary>
    public sealed class ExportOption
    {
        public int Id { get; set; }

        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Named presets (factory or user made) are true; a size typed on a row is false.
        /// </summary>
        public bool IsCustom { get; set; }

        public ExportOptionsConstants.ExportOptionsEnum CurrentType { get; set; } = ExportOptionsConstants.ExportOptionsEnum.OriginalSize;

        /// <summary>
        /// The size in pixels, as text; the width in the width and height mode.
        /// </summary>
        public string Value { get; set; } = string.Empty;

        /// <summary>
        /// The height in the width and height mode.
        /// </summary>
        public string AdditionalValue { get; set; } = string.Empty;

        /// <summary>
        /// The subfolder, under the export folder, that the copies of this option go to.
        /// </summary>
        public string CustomFolder { get; set; } = string.Empty;
    }
}
