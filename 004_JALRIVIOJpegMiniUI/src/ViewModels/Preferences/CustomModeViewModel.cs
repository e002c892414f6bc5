/*
 * Backs one row in the custom sizes list: it holds that row's ExportOption, shows its name, and
 * changes the row's brushes when the row is selected. Assigning CurrentSettings fills
 * DisplayedText from the option's Name. Reading CurrentSettings writes DisplayedText back into
 * Name, so text edited in the row reaches the option whenever the owner reads it. The owner sets
 * SelectItem; CustomSizeWindowViewModel sets it to its own SetEnabledElement and also drives
 * IsSelected.
 */
using System.Windows.Automation;
using System.Windows.Media;
using JALRIVIO.JPEGMini.Common.Entities;
using JALRIVIO.JpegMini.LicenseReader;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using JALRIVIO.JpegMini.UI.Views.PreferencesPages;

namespace JALRIVIO.JpegMini.UI.ViewModels.Preferences
{
    public sealed class CustomModeViewModel : ViewModelBase
    {
        /// <summary>
        /// Shown by GetName when the assigned option's Name is null or empty.
        /// </summary>
        private const string DefaultName = "My preset";

        /// <summary>
        /// Background brushes for the unselected and selected states; SetBackGround picks one of
        /// them.
        /// </summary>
        private readonly SolidColorBrush CommonColor = new SolidColorBrush(Color.FromRgb(27, 27, 27));
        private readonly SolidColorBrush SelectedColor = new SolidColorBrush(Color.FromRgb(184, 233, 134));

        /// <summary>
        /// Text brushes that go with the two backgrounds above.
        /// </summary>
        private readonly SolidColorBrush CommonForegroundColor = new SolidColorBrush(Color.FromRgb(165, 165, 172));
        private readonly SolidColorBrush SelectedForegroundColor = new SolidColorBrush(Color.FromRgb(24, 24, 26));

        private ExportOption _exportOption;
        private SolidColorBrush _currentBackGround;
        private bool _isSelected;
        private SolidColorBrush _currentForeGround;

        #region "Bindings"

        /// <summary>
        /// Setting this reapplies both brushes through SetBackGround, and those two properties
        /// raise the change notifications the row binds to.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                SetBackGround();
            }
        }

        public SolidColorBrush CurrentForeGround
        {
            get { return _currentForeGround; }
            set
            {
                _currentForeGround = value;
                OnPropertyChanged(nameof(CurrentForeGround));
            }
        }

        public SolidColorBrush CurrentBackGround
        {
            get { return _currentBackGround; }
            set
            {
                _currentBackGround = value;
                OnPropertyChanged(nameof(CurrentBackGround));
            }
        }

        private string _displayedText = string.Empty;
        public string DisplayedText
        {
            get => _displayedText;
            set
            {
                // Returns early on the same text, so no notification is raised for an unchanged
                // value.
                if (_displayedText.Equals(value)) return;
                _displayedText = value;
                OnPropertyChanged(nameof(DisplayedText));
            }
        }


        /// <summary>
        /// The getter overwrites the option's Name with DisplayedText on every read, and it needs
        /// an option to have been assigned first.
        /// </summary>
        public ExportOption CurrentSettings
        {
            get
            {
                _exportOption.Name = DisplayedText;
                return _exportOption;
            }
            set
            {
                _exportOption = value;
                GetName();
            }
        }

        /// <summary>
        /// The owning window sets this so a row can report itself as clicked.
        /// </summary>
        public System.Action<CustomModeItem> SelectItem { get; set; }

        #endregion "Bindings"

        /// <summary>
        /// New rows start in the unselected colors.
        /// </summary>
        public CustomModeViewModel()
        {
            CurrentBackGround = CommonColor;
            CurrentForeGround = CommonForegroundColor;
        }
        private void SetBackGround()
        {
            CurrentBackGround = IsSelected ? SelectedColor : CommonColor;
            CurrentForeGround = IsSelected ? SelectedForegroundColor : CommonForegroundColor;
        }

        /// <summary>
        /// For example, Name "Web" is shown as "Web", while a null or "" Name is shown as "My
        /// preset".
        /// </summary>
        private void GetName()
        {
            if (!string.IsNullOrEmpty(_exportOption.Name))
            {
                DisplayedText = _exportOption.Name;
                return;
            }
            DisplayedText = DefaultName;
        }
    }
}
