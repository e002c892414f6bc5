/*
 * Holds the bindable state of the preferences window: a title that starts as "Preferences" and
 * whether Apply is enabled, which starts as true. Every setter raises a change notification.
 * ApplyIsEnabled skips the notification when its value is unchanged, while Title always raises it.
 * The constructor does nothing.
 */
using JALRIVIO.JPEGMini.Common.Entities;
using JALRIVIO.JPEGMini.Controllers;
using JALRIVIO.JPEGMini.Controllers.Enumerators;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.JpegMini.UI.ViewModels.Preferences
{
    internal sealed class MainPreferencesViewModel : ViewModelBase
    {
        private bool _applyIsEnabled = true;

        private string _title = "Preferences";

        #region "Bindings"

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        public bool ApplyIsEnabled
        {
            get { return _applyIsEnabled; }
            set
            {
                if (_applyIsEnabled == value) return;
                _applyIsEnabled = value;
                OnPropertyChanged(nameof(ApplyIsEnabled));
            }
        }

        #endregion "Bindings"

        public MainPreferencesViewModel()
        {
        }
    }
}
