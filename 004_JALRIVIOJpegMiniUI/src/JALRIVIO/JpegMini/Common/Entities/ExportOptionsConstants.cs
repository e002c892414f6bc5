/*
 * Lists the modes an export row can have. Each mode carries a Description attribute that
 * GetDescription reads back by reflection, falling back to the enum name.
 */
using System.ComponentModel;
using System.Reflection;

namespace JALRIVIO.JPEGMini.Common.Entities
{
    public static class ExportOptionsConstants
    {
        /// <summary>
        /// The description is the text shown for a mode, and the folder name of a preset row.
        /// </summary>
        public enum ExportOptionsEnum
        {
            [Description("Unknown")]
            Unknown,
            [Description("Original Size")]
            OriginalSize,
            [Description("Width")]
            MaxWidth,
            [Description("Height")]
            MaxHeight,
            [Description("Long Edge")]
            MaxLongEdge,
            [Description("Short Edge")]
            MaxShortEdge,
            [Description("Width and Height")]
            MaxWidthAndHeight,
            [Description("Manage Custom Sizes")]
            ManageCustomSizes
        }

        public static string GetDescription(this ExportOptionsEnum value)
        {
            // The field is looked up by the value's name. An undefined value such as
            // (ExportOptionsEnum)99 finds no field and returns 99.
            var field = typeof(ExportOptionsEnum).GetField(value.ToString());
            var attribute = field?.GetCustomAttribute<DescriptionAttribute>();
            return attribute?.Description ?? value.ToString();
        }
    }
}
