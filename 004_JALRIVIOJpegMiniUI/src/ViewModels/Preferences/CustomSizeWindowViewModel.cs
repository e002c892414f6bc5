/*
 * Runs the Manage Custom Sizes window. It keeps a list of CustomModeItem rows and one editor that
 * shows the selected row's size, second size, folder and resize mode. InitData loads the custom
 * options from the application preferences. Add, Remove and row selection then change the list,
 * and each change ends in SetData. SetData reloads the editor from the selected row, redraws which
 * panels are visible and updates the buttons. The Size, Size2, CurrentFolderName and
 * ResizeModeIndex setters write straight into the selected row's ExportOption, so those option
 * objects are the shared state. ApplyCommand passes the whole list to ApplyAction.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Input;
using System.Windows.Media;
using JALRIVIO.JPEGMini.Common.Entities;
using JALRIVIO.JPEGMini.Controllers;
using JALRIVIO.JPEGMini.Controllers.Enumerators;
using JALRIVIO.JPEGMini.Windows;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using JALRIVIO.JpegMini.UI.Views.PreferencesPages;

namespace JALRIVIO.JpegMini.UI.ViewModels.Preferences
{
    public sealed class CustomSizeWindowViewModel : ViewModelBase
    {
        private const string TitleWidth = "Width";
        private const string TitleHeight = "Height";
        private const string TitleEdge = "Edge";
        /// <summary>
        /// Used by SetButtonsState: at 19 rows Add stays enabled, and at 20 it is disabled.
        /// </summary>
        private const int MaxCustomProfiles = 20;

        private string _title = "Manage Custom Sizes";
        private string _customSize = "CUSTOM SIZES";
        private string _resizeMode = "RESIZE MODE:";
        private string _width = "WIDTH:";
        private string _height = "EDGE 2:";
        private string _folderName = "FOLDER NAME:";
        private string _noCustomSizes = "No Custom Sizes";

        /// <summary>
        /// The loaded rows hold the option objects from CustomOptionsCollection itself, because
        /// ExportOption is a class, so edits change those objects before any Apply.
        /// </summary>
        private ObservableCollection<CustomModeItem> _modesCollection = new ObservableCollection<CustomModeItem>();

        /// <summary>
        /// These start as "0" until SetModeSettings loads a row or puts in the default size.
        /// </summary>
        private string _size = "0";
        private string _size2 = "0";
        private string _currentFolderName = string.Empty;

        /// <summary>
        /// Only one of the five panel flags is made Visible at a time, by ChangeModeImage.
        /// </summary>
        private Visibility _maxHeighVisibility = Visibility.Collapsed;
        private Visibility _maxWidthVisibility = Visibility.Collapsed;
        private Visibility _longEdngeVisibility = Visibility.Collapsed;
        private Visibility _shortEdgeVisibility = Visibility.Collapsed;
        private Visibility _maxWidthAndHeightVisibility = Visibility.Collapsed;
        private Visibility _emptyTextVisibility = Visibility.Collapsed;

        #region "Bindings"

        /// <summary>
        /// This setter raises no notification, so a change made after binding is not shown.
        /// </summary>
        private string _emptyTitle = "Click the ‘ + ‘ button to create a custom size";

        public string EmptyTitle
        {
            get { return _emptyTitle; }
            set { _emptyTitle = value; }
        }

        public Visibility EmptyTextVisibility
        {
            get { return _emptyTextVisibility; }
            set
            {
                if (_emptyTextVisibility == value) return;
                _emptyTextVisibility = value;
                OnPropertyChanged(nameof(EmptyTextVisibility));
            }
        }

        public Visibility MaxHeighVisibility
        {
            get { return _maxHeighVisibility; }
            set
            {
                if (_maxHeighVisibility == value) return;
                _maxHeighVisibility = value;
                OnPropertyChanged(nameof(MaxHeighVisibility));
            }
        }

        public Visibility MaxWidthVisibility
        {
            get { return _maxWidthVisibility; }
            set
            {
                if (_maxWidthVisibility == value) return;
                _maxWidthVisibility = value;
                OnPropertyChanged(nameof(MaxWidthVisibility));
            }
        }

        public Visibility LongEdngeVisibility
        {
            get { return _longEdngeVisibility; }
            set
            {
                if (_longEdngeVisibility == value) return;
                _longEdngeVisibility = value;
                OnPropertyChanged(nameof(LongEdngeVisibility));
            }
        }

        public Visibility ShortEdgeVisibility
        {
            get { return _shortEdgeVisibility; }
            set
            {
                if (_shortEdgeVisibility == value) return;
                _shortEdgeVisibility = value;
                OnPropertyChanged(nameof(ShortEdgeVisibility));
            }
        }

        private bool _maxWidthAndHeightTabStop;
        public bool MaxWidthAndHeightTabStop
        {
            get { return _maxWidthAndHeightTabStop; }
            set
            {
                if (_maxWidthAndHeightTabStop == value) return;
                _maxWidthAndHeightTabStop = value;
                OnPropertyChanged(nameof(MaxWidthAndHeightTabStop));
            }
        }

        public Visibility MaxWidthAndHeightVisibility
        {
            get { return _maxWidthAndHeightVisibility; }
            set
            {
                if (_maxWidthAndHeightVisibility == value) return;
                _maxWidthAndHeightVisibility = value;
                // Keeps the width-and-height inputs in the tab order only while their panel is
                // visible.
                MaxWidthAndHeightTabStop = _maxWidthAndHeightVisibility == Visibility.Visible;
                OnPropertyChanged(nameof(MaxWidthAndHeightVisibility));
            }
        }

        public System.Action<ObservableCollection<CustomModeItem>> ApplyAction { get; set; }

        /// <summary>
        /// Each read creates a new command. It passes the live collection, not a copy, and does
        /// nothing while ApplyAction is unset.
        /// </summary>
        public ICommand ApplyCommand
        {
            get
            {
                return new RelayCommand<object>((arg) =>
                {
                    if (ApplyAction == null) return;
                    ApplyAction(ModesCollection);
                });
            }
        }

        /// <summary>
        /// The command does not check MaxCustomProfiles itself; the cap works through AddEnabled.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new RelayCommand<object>((arg) =>
                {
                    // Only the first row added to an empty list starts selected.
                    bool isSelected = ModesCollection.Count == 0;

                    // New presets start as MaxWidth, with both sizes set to the default size and
                    // an id that is not used anywhere.
                    var newMode = new CustomModeItem()
                    {
                        CustomModeItemViewModel =
                        {
                            CurrentSettings = new ExportOption
                            {
                                IsCustom = true,
                                Id = GenerateNewId(),
                                CurrentType = ExportOptionsConstants.ExportOptionsEnum.MaxWidth,
                                // Default size everywhere
                                Value = ExportOptionsControlViewModel.DefaultSize.ToString(),
                                AdditionalValue = ExportOptionsControlViewModel.DefaultSize.ToString()
                            },
                            SelectItem = SetEnabledElement,
                            IsSelected = isSelected
                        }
                    };
                    ModesCollection.Add(newMode);

                    // Automation ids follow list position, so all rows are renumbered after each
                    // change.
                    for (var index = 0; index < ModesCollection.Count; index++)
                    {
                        ModesCollection[index].SetValue(AutomationProperties.AutomationIdProperty, $"CustomItem{index}");
                    }

                    // Selecting the first row sets SelectedModeIndex to 0. If it was already 0,
                    // the setter skips SetData, which is why SetData is also called below.
                    if (isSelected) SetEnabledElement(newMode);

                    SetData();
                });
            }
        }

        public ICommand RemoveCommand
        {
            get
            {
                return new RelayCommand<object>((arg) =>
                {
                    // Stops when the index points past the end of the list.
                    if (SelectedModeIndex >= ModesCollection.Count) return;

                    // SelectedModeIndex is left as it is. Removing row 0 of 3 shows the former row
                    // 1 at index 0, while removing row 2 of 3 leaves index 2 out of range, so
                    // SetData clears the editor and disables Remove.
                    ModesCollection.Remove(ModesCollection[SelectedModeIndex]);

                    if (ModesCollection.Count > 0)
                    {
                        for (var index = 0; index < ModesCollection.Count; index++)
                        {
                            ModesCollection[index].SetValue(AutomationProperties.AutomationIdProperty, $"CustomItem{index}");
                        }
                    }

                    SetData();
                });
            }
        }

        private ExportOption exportOption;

        public ExportOption ExportOption
        {
            get { return exportOption; }
            set { exportOption = value; }
        }

        private bool _settingsAreEnabled;
        public bool SettingsAreEnabled
        {
            get { return _settingsAreEnabled; }
            set
            {
                _settingsAreEnabled = value;
                OnPropertyChanged(nameof(SettingsAreEnabled));
            }
        }

        /// <summary>
        /// A user edit is written into the selected row's CustomFolder. SetModeSettings bypasses
        /// this setter when loading a row, so loading never writes back.
        /// </summary>
        public string CurrentFolderName
        {
            get { return _currentFolderName; }
            set
            {
                _currentFolderName = value;
                OnPropertyChanged(nameof(CurrentFolderName));
                if (SelectedModeIndex >= 0 && SelectedModeIndex < ModesCollection.Count && ModesCollection[SelectedModeIndex]?.CustomModeItemViewModel?.CurrentSettings != null)
                    ModesCollection[SelectedModeIndex].CustomModeItemViewModel.CurrentSettings.CustomFolder = value;
            }
        }

        /// <summary>
        /// Copies the current folder text into the selected option again, using the same bounds
        /// check as the setters.
        /// </summary>
        public void UpdateCurrentFolderSettings()
        {
            if (SelectedModeIndex >= 0 && SelectedModeIndex < ModesCollection.Count && ModesCollection[SelectedModeIndex]?.CustomModeItemViewModel?.CurrentSettings != null)
                ModesCollection[SelectedModeIndex].CustomModeItemViewModel.CurrentSettings.CustomFolder = CurrentFolderName;
        }

        public string Title
        {
            get { return _title; }
            set
            {
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private bool _addEnabled;
        public bool AddEnabled
        {
            get { return _addEnabled; }
            set
            {
                if (_addEnabled == value) return;
                _addEnabled = value;
                OnPropertyChanged(nameof(AddEnabled));
            }
        }

        private bool _removeEnabled;
        public bool RemoveEnabled
        {
            get { return _removeEnabled; }
            set
            {
                if (_removeEnabled == value) return;
                _removeEnabled = value;
                OnPropertyChanged(nameof(RemoveEnabled));
            }
        }

        private bool _sizeEnabled;
        public bool SizeEnabled
        {
            get { return _sizeEnabled; }
            set
            {
                if (_sizeEnabled == value) return;
                _sizeEnabled = value;
                OnPropertyChanged(nameof(SizeEnabled));
            }
        }

        private int _selectedModeIndex;

        public int SelectedModeIndex
        {
            get { return _selectedModeIndex; }
            set
            {
                // The same index does not rerun SetData, so code that changes the list calls
                // SetData itself.
                if (_selectedModeIndex == value) return;
                _selectedModeIndex = value;
                SetData();
                OnPropertyChanged(nameof(SelectedModeIndex));
            }
        }

        public string Size
        {
            get { return _size; }
            set
            {
                _size = value;

                // The bounds and null checks make this a no-op while no row is selected, for
                // example when the else branch of SetModeSettings resets the defaults.
                if (SelectedModeIndex >= 0 && SelectedModeIndex < ModesCollection.Count && ModesCollection[SelectedModeIndex]?.CustomModeItemViewModel?.CurrentSettings != null)
                    ModesCollection[SelectedModeIndex].CustomModeItemViewModel.CurrentSettings.Value = _size;
                OnPropertyChanged(nameof(Size));
            }
        }

        public string Size2
        {
            get { return _size2; }
            set
            {
                _size2 = value;

                if (SelectedModeIndex >= 0 && SelectedModeIndex < ModesCollection.Count && ModesCollection[SelectedModeIndex]?.CustomModeItemViewModel?.CurrentSettings != null)
                    ModesCollection[SelectedModeIndex].CustomModeItemViewModel.CurrentSettings.AdditionalValue = _size2;
                OnPropertyChanged(nameof(Size2));
            }
        }

        private int _resizeModeIndex;
        /// <summary>
        /// The index maps to resize modes as 0 MaxWidth, 1 MaxHeight, 2 MaxWidthAndHeight, 3
        /// MaxLongEdge and 4 MaxShortEdge, matching ChangeModeImage and SetModeSettings.
        /// </summary>
        public int ResizeModeIndex
        {
            get { return _resizeModeIndex; }
            set
            {
                // There is no equality check, so every assignment reruns ChangeModeImage, which
                // also writes the mode into the selected row's CurrentType.
                _resizeModeIndex = value;
                ChangeModeImage();
                OnPropertyChanged(nameof(ResizeModeIndex));
            }
        }

        public ObservableCollection<CustomModeItem> ModesCollection
        {
            get { return _modesCollection; }
            set
            {
                _modesCollection = value;
                OnPropertyChanged(nameof(ModesCollection));
            }
        }

        private ImageSource _currentImageSource;

        public ImageSource CurrentImageSource
        {
            get { return _currentImageSource; }
            set
            {
                _currentImageSource = value;
                OnPropertyChanged(nameof(CurrentImageSource));
            }
        }

        public string CustomSize
        {
            get { return _customSize; }
            set
            {
                _customSize = value;
                OnPropertyChanged(nameof(CustomSize));
            }
        }

        public string ResizeMode
        {
            get { return _resizeMode; }
            set
            {
                _resizeMode = value;
                OnPropertyChanged(nameof(ResizeMode));
            }
        }

        public string Width
        {
            get { return _width; }
            set
            {
                _width = value;
                // TitleWidth is "Width", the same as this property's name, so the notification
                // matches the binding.
                OnPropertyChanged(TitleWidth);
            }
        }

        public string Height
        {
            get { return _height; }
            set
            {
                _height = value;
                OnPropertyChanged(TitleHeight);
            }
        }

        public string FolderName
        {
            get { return _folderName; }
            set
            {
                _folderName = value;
                OnPropertyChanged(nameof(FolderName));
            }
        }

        private bool _saveIsEnabled;
        public bool SaveIsEnabled
        {
            get { return _saveIsEnabled; }
            set
            {
                _saveIsEnabled = value;
                OnPropertyChanged(nameof(SaveIsEnabled));
            }
        }

        private Visibility _noCustomSizesVisibility;
        public Visibility NoCustomSizesVisibility
        {
            get { return _noCustomSizesVisibility; }
            set
            {
                _noCustomSizesVisibility = value;
                OnPropertyChanged(nameof(NoCustomSizesVisibility));
            }
        }

        public string NoCustomSizes
        {
            get { return _noCustomSizes; }
            set
            {
                _noCustomSizes = value;
                OnPropertyChanged(nameof(NoCustomSizes));
            }
        }


        #endregion "Bindings"

        /// <summary>
        /// The option passed in is stored, but the rows are rebuilt from the application
        /// preferences rather than from it.
        /// </summary>
        public void InitData(ExportOption exportOption)
        {
            ExportOption = exportOption;
            InitExportModes();
        }

        private void ChangeModeSettings()
        {
            ChangeModeImage();
        }

        /// <summary>
        /// Shows the one panel that matches ResizeModeIndex, sets the size label, and writes the
        /// mode into the selected row.
        /// </summary>
        private void ChangeModeImage()
        {
            Visibility maxHeightVisibility = Visibility.Collapsed;
            Visibility maxWidthVisibility = Visibility.Collapsed;
            Visibility maxLongEdgeVisibility = Visibility.Collapsed;
            Visibility maxShortEdgeVisibility = Visibility.Collapsed;
            Visibility maxWidthAndHeightVisibility = Visibility.Collapsed;

            // With no rows, all five panels stay collapsed and neither SizeEnabled nor the row
            // type is touched.
            if (ModesCollection.Count > 0)
            {
                switch (ResizeModeIndex)
                {
                    case 0: // MaxWidth
                        maxWidthVisibility = Visibility.Visible;
                        SizeEnabled = true;
                        SetCurrentModeState(ExportOptionsConstants.ExportOptionsEnum.MaxWidth);
                        Width = "WIDTH:";
                        break;
                    case 1: // MaxHeight
                        maxHeightVisibility = Visibility.Visible;
                        SizeEnabled = true;
                        SetCurrentModeState(ExportOptionsConstants.ExportOptionsEnum.MaxHeight);
                        Width = "HEIGHT:";
                        break;
                    case 2: // MaxWidthAndHeight
                        maxWidthAndHeightVisibility = Visibility.Visible;
                        SizeEnabled = true;
                        SetCurrentModeState(ExportOptionsConstants.ExportOptionsEnum.MaxWidthAndHeight);
                        Width = "EDGE1:";
                        break;
                    case 3: // MaxLongEdge
                        maxLongEdgeVisibility = Visibility.Visible;
                        SizeEnabled = true;
                        SetCurrentModeState(ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge);
                        Width = "EDGE LENGTH:";
                        break;
                    case 4: // MaxShortEdge
                        maxShortEdgeVisibility = Visibility.Visible;
                        SizeEnabled = true;
                        SetCurrentModeState(ExportOptionsConstants.ExportOptionsEnum.MaxShortEdge);
                        Width = "EDGE LENGTH:";
                        break;
                    // An index outside 0–4 still writes MaxShortEdge into the row but leaves every
                    // panel collapsed and the label unchanged.
                    default:
                        SizeEnabled = true;
                        SetCurrentModeState(ExportOptionsConstants.ExportOptionsEnum.MaxShortEdge);
                        break;
                }
            }

            // The results are assigned only after the switch, so the panel flags all change
            // together.
            MaxHeighVisibility = maxHeightVisibility;
            MaxWidthVisibility = maxWidthVisibility;
            LongEdngeVisibility = maxLongEdgeVisibility;
            ShortEdgeVisibility = maxShortEdgeVisibility;
            MaxWidthAndHeightVisibility = maxWidthAndHeightVisibility;
        }

        private void SetCurrentModeState(ExportOptionsConstants.ExportOptionsEnum option)
        {
            if (SelectedModeIndex >= 0 && SelectedModeIndex < ModesCollection.Count && ModesCollection[SelectedModeIndex]?.CustomModeItemViewModel?.CurrentSettings != null)
            {
                ModesCollection[SelectedModeIndex].CustomModeItemViewModel.CurrentSettings.CurrentType = option;
            }
        }

        /// <summary>
        /// Rebuilds the list from preferences, taking only options marked IsCustom.
        /// </summary>
        private void InitExportModes()
        {
            ModesCollection.Clear();
            // The list is empty at this point, so the setter's write-back to a row is skipped.
            CurrentFolderName = string.Empty;
            // Move items to collection
            int index = 0;
            foreach (var custSize in AppManager.GetApplication.CurrentState.YarlsPreferences.CustomOptionsCollection.Where(option => option.IsCustom))
            {
                // Rows are named by option Id but given automation ids by position, so
                // "CustomItem0" is the first row whatever its Id is.
                var newMode = new CustomModeItem()
                {
                    CustomModeItemViewModel =
                    {
                        CurrentSettings = custSize,
                        SelectItem = SetEnabledElement
                    },
                    Name = $"CustomItem{custSize.Id}"
                };

                newMode.SetValue(AutomationProperties.AutomationIdProperty, $"CustomItem{index}");
                index++;

                ModesCollection.Add(newMode);
            }
            // SelectedModeIndex is not reset here; SetData shows the row at its current value,
            // which is 0 on a fresh instance.
            SetData();
        }

        private void SetData()
        {
            // Loading the row first sets ResizeModeIndex from that row's type. If ChangeModeImage
            // ran first, it would stamp the previous row's mode into the newly selected row.
            SetModeSettings();
            ChangeModeImage();   // Fill data from customOption
            SetButtonsState();

            EmptyTextVisibility = ModesCollection.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Fills the editor from the selected row, or puts back defaults and disables it when the
        /// index points at no row.
        /// </summary>
        private void SetModeSettings()
        {
            if (ModesCollection.Count != 0 && SelectedModeIndex < ModesCollection.Count && SelectedModeIndex >= 0)
            {
                ExportOption option = ModesCollection[SelectedModeIndex].CustomModeItemViewModel.CurrentSettings;
                SettingsAreEnabled = true;
                Size = option.Value;
                Size2 = option.AdditionalValue;
                // Assigning the field directly avoids writing the value back into the option being
                // loaded.
                _currentFolderName = option.CustomFolder;
                OnPropertyChanged(nameof(CurrentFolderName));

                switch (option.CurrentType)
                {
                    case ExportOptionsConstants.ExportOptionsEnum.MaxWidth:
                        ResizeModeIndex = 0;
                        break;
                    case ExportOptionsConstants.ExportOptionsEnum.MaxHeight:
                        ResizeModeIndex = 1;
                        break;
                    case ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge:
                        ResizeModeIndex = 3;
                        break;
                    case ExportOptionsConstants.ExportOptionsEnum.MaxShortEdge:
                        ResizeModeIndex = 4;
                        break;
                    // ManageCustomSizes leaves ResizeModeIndex as it was.
                    case ExportOptionsConstants.ExportOptionsEnum.ManageCustomSizes:
                        break;
                    case ExportOptionsConstants.ExportOptionsEnum.MaxWidthAndHeight:
                        ResizeModeIndex = 2;
                        break;
                }
            }
            else
            {
                // The setters below change no option here, because their write-back checks fail
                // for an index with no row.
                ResizeModeIndex = 0;
                SettingsAreEnabled = false;
                CurrentFolderName = string.Empty;
                Size = ExportOptionsControlViewModel.DefaultSize.ToString();
                Size2 = ExportOptionsControlViewModel.DefaultSize.ToString();
            }
        }

        private void SetButtonsState()
        {
            // Remove is enabled only while the index points at a row.
            if (ModesCollection.Count != 0 && SelectedModeIndex < ModesCollection.Count && SelectedModeIndex >= 0)
                RemoveEnabled = true;
            else
                RemoveEnabled = false;

            // This shows the same condition as EmptyTextVisibility in SetData.
            NoCustomSizesVisibility = ModesCollection.Count == 0 ? Visibility.Visible : Visibility.Collapsed;

            AddEnabled = ModesCollection.Count < MaxCustomProfiles;
        }

        /// <summary>
        /// Rows call this through SelectItem. It marks only the passed row as selected and then
        /// moves the index, which runs SetData.
        /// </summary>
        private void SetEnabledElement(CustomModeItem selectedItem)
        {
            foreach (var item in ModesCollection)
                item.CustomModeItemViewModel.IsSelected = item.Equals(selectedItem);

            // A row that is not in the list gives -1, which clears the editor and disables Remove.
            SelectedModeIndex = ModesCollection.IndexOf(selectedItem);
        }

        /// <summary>
        /// Draws random ids between 2000 and 1599999 until one is not used in the export, default or
        /// custom option lists, nor by a preset in this window that is not saved yet.
        /// </summary>
        private int GenerateNewId()
        {
            int id;
            var rnd = new System.Random();
            id = rnd.Next(2000, 1600000);
            // The check includes rows in this window that are not saved yet, so two presets added
            // in one session never share an id.
            while (AppManager.GetApplication.CurrentState.YarlsPreferences.ExportOptionsCollection.Any(item => item.Id.Equals(id))
                   || AppManager.GetApplication.CurrentState.YarlsPreferences.CustomDefaultOptionsCollection.Any(item => item.Id.Equals(id))
                   || AppManager.GetApplication.CurrentState.YarlsPreferences.CustomOptionsCollection.Any(item => item.Id.Equals(id))
                   || ModesCollection.Any(item => item.CustomModeItemViewModel.CurrentSettings.Id.Equals(id)))
            {
                id = rnd.Next(2000, 1600000);
            }
            return id;
        }

    }
}
