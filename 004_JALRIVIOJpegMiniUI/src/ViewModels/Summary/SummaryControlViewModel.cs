/*
 * Subscribes to the photo manager's ProcessingCompleted event when created, and turns each
 * finished run into display lines and a skipped flag. Each run replaces Lines with a new list, so
 * the view learns of it through the property change rather than through collection events.
 */
using System.Collections.Generic;
using JALRIVIO.JpegMini.Common;
using JALRIVIO.JpegMini.UI.Controls.Root;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.ViewModels.Summary
{
    /// <summary>
    /// The summary of the last run in the older main window; the skipped files are listed by the
    /// details window.
    /// </summary>
    public sealed class SummaryControlViewModel : ViewModelBase
    {
        private IList<string> _lines = new List<string>();
        private bool _hasSkipped;

        public SummaryControlViewModel()
        {
            // If IPhotoManager is not registered, construction throws, as the tests show for
            // unregistered types.
            FullDependencyResolver.Resolve<IPhotoManager>().ProcessingCompleted += OnProcessingCompleted;
        }

        public IList<string> Lines
        {
            get { return _lines; }
            private set { _lines = value; OnPropertyChanged(nameof(Lines)); }
        }

        public bool HasSkipped
        {
            get { return _hasSkipped; }
            private set { _hasSkipped = value; OnPropertyChanged(nameof(HasSkipped)); }
        }

        private void OnProcessingCompleted(ProcessResult result)
        {
            // For example, 10 photos and 2 videos that ran 1 h 2 min 3 s and saved 35% give "10
            // photos and 2 videos optimized" and a line ending "(35%) in 01:02:03".
            var lines = new List<string>
            {
                result.Photos + " photos and " + result.Videos + " videos optimized",
                "Saved " + UnitConvertor.FormatBytes(result.SavedBytes, true) + " (" + result.SavedPercent + "%) in " + result.Duration.ToString(@"hh\:mm\:ss")
            };
            // Optional lines follow the two fixed ones; a run with nothing skipped and not stopped
            // shows only two lines.
            if (result.Skipped > 0)
                lines.Add(result.Skipped + " files skipped");
            if (result.Stopped)
                lines.Add("Stopped before the end");
            Lines = lines;
            HasSkipped = result.Skipped > 0;
        }
    }
}
