/*
 * Sorts the statistics table's text cells by value rather than alphabetically. GetSorterType maps
 * a column's member path to the way its text is read, and the caller sets CurrentType from it
 * before sorting. Compare parses both cells through Read into a double (ticks for dates and times,
 * a scaled size for sizes, the plain number otherwise) and compares those.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace JALRIVIO.JpegMini.UI.Versions.Version4.ViewModels.Tabs.OverView.Common
{
    /// <summary>
    /// Compares two cells of the statistics table, ascending, by what the column holds. A cell that
    /// does not read as its column's type (the History row) sorts before every other.
    /// </summary>
    internal sealed class TableSorter : IComparer
    {
        public enum SorterType
        {
            Date,
            Number,
            Size,
            Percent,
            Time
        }

        public SorterType CurrentType { get; set; }

        /// <summary>
        /// The caller applies the direction; kept for it.
        /// </summary>
        public ListSortDirection SortDirection { get; set; }

        /// <summary>
        /// Any column not named here, such as the counts, is read as a plain number.
        /// </summary>
        public static SorterType GetSorterType(string memberPath)
        {
            switch (memberPath)
            {
                case "Date":
                    return SorterType.Date;
                case "Reduced":
                    return SorterType.Size;
                case "Savings":
                    return SorterType.Percent;
                case "Runtime":
                    return SorterType.Time;
                default:
                    return SorterType.Number;
            }
        }

        public int Compare(object x, object y)
        {
            var first = Read(x as string);
            var second = Read(y as string);
            // An unreadable cell scores 0 and a readable one 1, so the difference puts unreadable
            // cells first and makes two unreadable cells equal.
            if (first == null || second == null)
                return (first == null ? 0 : 1) - (second == null ? 0 : 1);
            return first.Value.CompareTo(second.Value);
        }

        private double? Read(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return null;
            switch (CurrentType)
            {
                case SorterType.Date:
                    // Ticks held as a double lose only microseconds, far below the format's minute
                    // resolution, so the order stays correct.
                    return DateTime.TryParseExact(text, StatisticTableItemViewModel.DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date.Ticks : (double?)null;
                case SorterType.Time:
                    // Reads the "c" form the row writes, such as "1.01:02:03".
                    return TimeSpan.TryParse(text, CultureInfo.InvariantCulture, out var time) ? time.Ticks : (double?)null;
                case SorterType.Size:
                    // A size is a number, a space and a unit, and the unit's index is its power of
                    // 1024: "1.5 MB" reads as 1536 and "2 GB" as 2097152, both in kilobytes. An
                    // unknown unit gives index -1 and an unreadable cell.
                    var parts = text.Split(' ');
                    var unit = Array.IndexOf(new[] { "KB", "MB", "GB", "TB" }, parts.Last());
                    return unit >= 0 && ReadNumber(parts[0]) is double size ? size * Math.Pow(1024, unit) : (double?)null;
                default:
                    // Counts and percents share this branch; a trailing "%" is trimmed first, so
                    // "42%" reads as 42.
                    return ReadNumber(text.TrimEnd('%'));
            }
        }

        private static double? ReadNumber(string text)
        {
            // Parsed with the invariant culture, so a number written with a decimal comma fails
            // and its cell sorts as unreadable.
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? number : (double?)null;
        }
    }
}
