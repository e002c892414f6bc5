/*
 * Backs one export-size row: a mode combo box whose items are built in code, a size edit box with
 * a "px" suffix, and a remove button. InitData stores the incoming option, fills ItemsCollection
 * from the built-in modes plus the preset and user-defined lists held in
 * YarlsPreferences.CurrentState, and selects the matching entry. Changing SelectedModeIndex runs
 * SetEditBoxState, which enables or disables the size box and resets Size, so a stored size has to
 * be written after the index. GetCurrentSettings turns the selection back into an ExportOption and
 * clamps its size, and UpdateExportModesCollection rebuilds the list around that result. The
 * Manage Custom Sizes entry opens a modal dialog whose apply callback rewrites and saves the
 * user-defined list and then invokes UpdateAllControls.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using JALRIVIO.JpegMini.UI.Views.PreferencesPages;
using JALRIVIO.JPEGMini.Common.Entities;
using JALRIVIO.JPEGMini.Resources.Resources;
using JALRIVIO.JpegMini.UI.Properties;
using JALRIVIO.JpegMini.UI.Versions.Version4.Views.Tabs.Configuration.ExportOptions;
using JALRIVIO.JpegMini.UI;

namespace JALRIVIO.JpegMini.UI.ViewModels.Preferences
{
    /// <summary>
    /// Entries in ItemsCollection carry their meaning in Tag: an ExportOptionsEnum for built-in
    /// modes, an ExportOption for presets and user-defined modes, and null for separators and the
    /// Manage Custom Sizes button; most methods below branch on that Tag.
    /// </summary>
    public sealed class ExportOptionsControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Unit suffix that Dimension shows next to a non-empty size.
        /// </summary>
        private const string Px = "px";
        /// <summary>
        /// Starts Hidden, and the constructor assigns the same value, so no change notification is
        /// raised at construction.
        /// </summary>
        private Visibility _removeButtonVisibilty = Visibility.Hidden;
        /// <summary>
        /// Raw size text; the Size getter hides it while index 0 is selected, but Dimension and the
        /// setter's change check read this field directly.
        /// </summary>
        private string _size = string.Empty;
        private string _dimention = string.Empty;
        private bool _editBoxIsEnabled = false;
        private int _selectedModeIndex;
        /// <summary>
        /// InitExportModes clears and refills this same instance rather than replacing it.
        /// </summary>
        private ObservableCollection<Control> _itemsCollection = new ObservableCollection<Control>();
        /// <summary>
        /// One dialog instance per view model, created with it and reused by each execution of
        /// ShowCustomControlCommand.
        /// </summary>
        private CustomSizeWindow _preferencesDialog = new CustomSizeWindow();
        /// <summary>
        /// In GetCurrentSettings, video sizes up to this value are raised to it, and larger odd
        /// video sizes are rounded up to the next even number.
        /// </summary>
        public const int VideoMinimalSize = 64;
        /// <summary>
        /// Floor for image sizes in GetCurrentSettings and for both values of each user-defined
        /// mode in SetCustomModes.
        /// </summary>
        public const int MinimalSize = 32;
        public const int MaximalSize = 10080;
        /// <summary>
        /// Text put into Size whenever a selection enables the size box.
        /// </summary>
        public const int DefaultSize = 1200;

        public ExportOptionsControlViewModel()
        {
            RemoveButtonVisibility = Visibility.Hidden; // RemoveButtonVisibility: 模式对应的“删除按钮”的显示状态
            RemoveCommand = new RelayCommand<object>((param) => RemoveElement()); // 点击删除的交互逻辑。

        }

        public ExportOption ExportOption { get; set; }

        /// <summary>
        ///  模式下拉菜单ComboBox 几乎所有数据
        /// </summary>
        public ObservableCollection<Control> ItemsCollection
        {
            get => _itemsCollection;
            set => _itemsCollection = value;
        }

        /// <summary>
        /// Handed to RemoveAction so the owner receives the row view to remove.
        /// </summary>
        public ExportOptionsView ParentElement { get; set; }

        /// <summary>
        /// ButtonCommand ： 模式：旁边删除按钮的Command
        /// </summary>
        public ICommand RemoveCommand { get; set; }

        /// <summary>
        /// 移除模式的方法：（从自定义模式添加的新的模式进行的删除）
        /// </summary>
        public Action<ExportOptionsView> RemoveAction { get; set; }

        /// <summary>
        /// Action：已经添加过后，下拉菜单进行更新
        /// </summary>
        public Action UpdateAllControls { get; set; }

        /// <summary>
        /// 是否为视频选项
        /// </summary>
        public bool IsVideoOptions { get; set; }

        /// <summary>
        /// Reads _size, not Size; with index 0 selected it is empty either way. Example: index 2
        /// with _size "800" gives "px", while index 2 with an empty _size gives an empty string.
        /// </summary>
        public string Dimension
        {
            get => SelectedModeIndex == 0 // 0 对应 "原始大小"
                   || _size == string.Empty
                       ? string.Empty
                       : Px;
        }

        public string Size
        {
            // Index 0 is the Original Size entry in every list InitExportModes builds, so the size
            // reads empty there even when _size still holds text.
            get => SelectedModeIndex == 0
                       ? string.Empty
                       : _size;
            set
            {
                if (_size == value)
                {
                    return;
                }

                // Dimension is announced as well, because it depends on whether _size is empty.
                _size = value;
                OnPropertyChanged(nameof(Size));
                OnPropertyChanged(nameof(Dimension));
            }
        }

        /// <summary>
        ///  Combox下拉菜单
        /// </summary>
        public int SelectedModeIndex
        {
            get => _selectedModeIndex;
            set
            {
                // Re-selecting the current index returns here, so SetEditBoxState does not run and
                // Size keeps its value.
                if (_selectedModeIndex == value)
                {
                    return;
                }

                _selectedModeIndex = value;
                // Runs before the notification and overwrites Size, so callers restoring a saved
                // size assign Size after the index, as SetSelectedExportOptionElement does.
                SetEditBoxState();
                OnPropertyChanged(nameof(SelectedModeIndex));
            }
        }

        /// <summary>
        /// 调出“自定义 宽度 高度 的框” 
        /// </summary>
        public ICommand ShowCustomControlCommand
        {
            get
            {
                // A new RelayCommand is created on every get; InitExportModes reads it once for
                // each Manage Custom Sizes button it adds.
                return new RelayCommand<object>(
                    arg =>
                    {
                        
                // Nothing happens when there is no main window; otherwise the dialog is owned by
                // it and centered on it.
                if (Application.Current.MainWindow != null)
                {
                    _preferencesDialog.Owner = Application.Current.MainWindow;
                    _preferencesDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                    // The dialog receives the current option and SaveCustomModeChanges as its
                    // apply callback; ShowDialog blocks until the dialog closes.
                    _preferencesDialog.CustomSizeWindowViewModel.InitData(this.ExportOption);
                    _preferencesDialog.CustomSizeWindowViewModel.ApplyAction = SaveCustomModeChanges;
                    _preferencesDialog.ShowDialog();
                }
            });
            }
        }

        public Visibility RemoveButtonVisibility
        {
            get => _removeButtonVisibilty;
            set
            {
                if (_removeButtonVisibilty == value)
                {
                    return;
                }

                _removeButtonVisibilty = value;
                OnPropertyChanged(nameof(RemoveButtonVisibility));
            }
        }

        /// <summary>
        /// 输入的 Sizes 是否要可用？
        /// </summary>
        public bool EditBoxIsEnabled
        {
            get => _editBoxIsEnabled;
            set
            {
                if (_editBoxIsEnabled == value)
                {
                    return;
                }

                _editBoxIsEnabled = value;
                OnPropertyChanged(nameof(EditBoxIsEnabled));
            }
        }

        /// <summary>
        /// 获取当前模式设置
        /// </summary>
        /// <returns></returns>
        public ExportOption GetCurrentSettings()
        {
            // A negative index, or an entry with no Tag (a separator or the button), returns the
            // option already held, unchanged.
            if (SelectedModeIndex < 0 || ItemsCollection[SelectedModeIndex].Tag == null)
            {
                return ExportOption;
            }

            if (ItemsCollection[SelectedModeIndex].Tag is ExportOptionsConstants.ExportOptionsEnum)
            {
                // Built-in entries replace the held option with a fresh one, so its Id, Name and
                // folder are all regenerated below.
                var option = (ExportOptionsConstants.ExportOptionsEnum)ItemsCollection[SelectedModeIndex].Tag;
                ExportOption = new ExportOption { CurrentType = option };
                // Only the five Max types copy Size into Value; Unknown, ManageCustomSizes and
                // OriginalSize leave Value unset, and any other enum value switches the size box
                // on.
                switch (option)
                {
                    case ExportOptionsConstants.ExportOptionsEnum.Unknown:
                    case ExportOptionsConstants.ExportOptionsEnum.ManageCustomSizes:
                    case ExportOptionsConstants.ExportOptionsEnum.OriginalSize:
                        break;
                    default:
                        EditBoxIsEnabled = true;
                        break;
                    case ExportOptionsConstants.ExportOptionsEnum.MaxWidth:
                        ExportOption.Value = Size;
                        break;
                    case ExportOptionsConstants.ExportOptionsEnum.MaxHeight:
                        ExportOption.Value = Size;
                        break;
                    case ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge:
                        ExportOption.Value = Size;
                        break;
                    case ExportOptionsConstants.ExportOptionsEnum.MaxShortEdge:
                        ExportOption.Value = Size;
                        break;
                    case ExportOptionsConstants.ExportOptionsEnum.MaxWidthAndHeight:
                        ExportOption.Value = Size;
                        break;
                }

                // Example: Size "40" becomes "64", "101" becomes "102", "640" stays; an empty Size
                // counts as 64, so with Original Size at index 0 Value ends up "64". Int32.Parse
                // throws FormatException on non-numeric text.
                if (IsVideoOptions)
                {
                    var currentVideoSize = string.IsNullOrEmpty(Size) ? VideoMinimalSize : Int32.Parse(Size);
                    if (currentVideoSize <= VideoMinimalSize)
                    {
                        ExportOption.Value = VideoMinimalSize.ToString();
                    }
                    else if (currentVideoSize % 2 > 0)
                    {
                        ExportOption.Value = (++currentVideoSize).ToString();
                    }
                }
                else
                {
                    // Example: Size "20" or an empty Size becomes "32", while "33" keeps the Value
                    // copied from Size; there is no even-number rule for images. With Original
                    // Size selected, Size reads empty, so Value is set to "32" here too.
                    var currentImageSize = string.IsNullOrEmpty(Size) ? MinimalSize : Int32.Parse(Size);
                    if (currentImageSize <= MinimalSize)
                    {
                        ExportOption.Value = MinimalSize.ToString();
                    }
                }

                // Built-in modes use their description as both display name and folder name and
                // are marked non-custom.
                ExportOption.Name = option.GetDescription();
                ExportOption.CustomFolder = option.GetDescription();
                ExportOption.IsCustom = false;
                // Each call draws a new Id, so two calls with the same selection return options
                // with different Ids.
                ExportOption.Id = GenerateNewId();
            }
            else if (ItemsCollection[SelectedModeIndex].Tag is ExportOption)
            {
                // Presets and user-defined entries return the stored object itself, leaving
                // ExportOption and Size untouched.
                return (ExportOption)ItemsCollection[SelectedModeIndex].Tag;
            }

            // Reached after the built-in branch or for a Tag of another type; Size is reset to
            // "1200" or emptied only after its value has been captured above.
            Size = EditBoxIsEnabled ? ExportOptionsControlViewModel.DefaultSize.ToString() : string.Empty;
            return ExportOption;
        }

        /// <summary>
        /// 生成 New模式的 ID (加这个是为了解决重复)
        /// </summary>
        /// <returns></returns>
        private int GenerateNewId()
        {
            // random.Next yields a value from 0 up to but not including int.MaxValue; the loop
            // below ends at the first unused value.
            var random = new Random();
            int id = random.Next();
            // Draws again while the id is taken in either collection.
            while (YarlsPreferences.CurrentState.YarlsPreferences.ExportOptionsCollection.Any(item => item.Id.Equals(id)) ||
                   YarlsPreferences.CurrentState.YarlsPreferences.CustomDefaultOptionsCollection.Any(item => item.Id.Equals(id)))
            {
                id = random.Next();
            }

            return id;
        }

        /// <summary>
        ///  保存当前模式设置
        /// </summary>
        public void UpdateExportModesCollection()
        {
            // GetCurrentSettings may create a new option with a fresh Id and also resets Size, so
            // the list is rebuilt around its result.
            var exportOption = GetCurrentSettings();
            // A null result, such as no option held and nothing selectable, leaves the list and
            // selection as they are.
            if (exportOption == null)
            {
                return;
            }

            // Passing the option lets a custom option that is absent from both stored collections
            // reappear as its own entry.
            InitExportModes(exportOption, IsVideoOptions);
            foreach (Control item in ItemsCollection)
            {
                var currentOption = new ExportOption();
                // Entries without a Tag are skipped and can never be matched.
                if (item.Tag != null)
                {
                    // For built-in entries only CurrentType takes part in the match below; Value
                    // is filled in but never compared.
                    if (item.Tag is ExportOptionsConstants.ExportOptionsEnum)
                    {
                        var option = (ExportOptionsConstants.ExportOptionsEnum)item.Tag;
                        currentOption.CurrentType = option;
                        switch (option)
                        {
                            case ExportOptionsConstants.ExportOptionsEnum.Unknown:
                            case ExportOptionsConstants.ExportOptionsEnum.ManageCustomSizes:
                                break;
                            default:
                                EditBoxIsEnabled = true;
                                break;
                            case ExportOptionsConstants.ExportOptionsEnum.OriginalSize:
                                currentOption.Value = string.Empty;
                                break;
                            case ExportOptionsConstants.ExportOptionsEnum.MaxWidth:
                                currentOption.Value = Size;
                                break;
                            case ExportOptionsConstants.ExportOptionsEnum.MaxHeight:
                                currentOption.Value = Size;
                                break;
                            case ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge:
                                currentOption.Value = Size;
                                break;
                            case ExportOptionsConstants.ExportOptionsEnum.MaxShortEdge:
                                currentOption.Value = Size;
                                break;
                            case ExportOptionsConstants.ExportOptionsEnum.MaxWidthAndHeight:
                                currentOption.Value = Size;
                                break;
                        }
                    }
                    else
                    {
                        if (item.Tag is ExportOption option)
                        {
                            currentOption = option;
                        }
                    }

                    // Custom options match on Id and type together, others on type alone, so the
                    // first entry of that type wins; built-in entries come first, so they are
                    // picked over presets of the same type. Example: a non-custom MaxWidth option
                    // selects index 1.
                    if (exportOption.IsCustom)
                    {
                        if (exportOption.Id.Equals(currentOption.Id) &&
                            exportOption.CurrentType.Equals(currentOption.CurrentType))
                        {
                            SelectedModeIndex = ItemsCollection.IndexOf(item);
                            // Size is written after the index because the index setter resets it.
                            Size = exportOption.Value;
                            return;
                        }
                    }
                    else
                    {
                        if (exportOption.CurrentType.Equals(currentOption.CurrentType))
                        {
                            SelectedModeIndex = ItemsCollection.IndexOf(item);
                            Size = exportOption.Value;
                            return;
                        }
                    }
                }
            }

            // No match falls back to Original Size.
            SelectedModeIndex = 0;
        }

        public void InitData(ExportOption exportOption, bool isVideo = false)
        {
            ExportOption = exportOption;
            IsVideoOptions = isVideo;
            // The list is built without a current option, so a custom option stored in neither
            // collection gets no entry and selection falls to index 0 unless another entry shows
            // the same name.
            InitExportModes(isVideoOptions: isVideo);
            SetSelectedExportOptionElement();
        }

        /// <summary>
        /// 初始化所有模式列表
        /// </summary>
        /// <param name="currentOption">当前的模式设置</param>
        /// <param name="isVideoOptions">是否为视频选项</param>
        private void InitExportModes(ExportOption currentOption = null, bool isVideoOptions = false)
        {
            // Clearing first keeps entries from piling up across repeated calls.
            ItemsCollection.Clear();

            // 1. 添加基础模式（Original Size, Width, Height, Long Edge, Short Edge）
            ItemsCollection.Add(new ComboBoxItem { Name = "ComboItem1", HorizontalContentAlignment = HorizontalAlignment.Left, VerticalContentAlignment = VerticalAlignment.Center, Content = new TextBlock { Text = ExportOptionsConstants.ExportOptionsEnum.OriginalSize.GetDescription(), Padding = new Thickness(10.0, 0.0, 0.0, 0.0), FontSize = 10.0, FontWeight = FontWeights.Medium, Foreground = new SolidColorBrush(Color.FromRgb(245, 245, 245)), HorizontalAlignment = HorizontalAlignment.Stretch }, Tag = ExportOptionsConstants.ExportOptionsEnum.OriginalSize, Height = 20.0 });
            // Indexes 0 to 4 hold these five built-in entries in both video and image lists; Size,
            // Dimension and SetEditBoxState treat index 0 as Original Size.
            ItemsCollection.Add(new ComboBoxItem { Content = new TextBlock { Foreground = new SolidColorBrush(Color.FromRgb(245, 245, 245)), Text = ExportOptionsConstants.ExportOptionsEnum.MaxWidth.GetDescription(), Padding = new Thickness(10.0, 0.0, 0.0, 0.0), FontSize = 10.0, FontWeight = FontWeights.Medium, HorizontalAlignment = HorizontalAlignment.Stretch }, Tag = ExportOptionsConstants.ExportOptionsEnum.MaxWidth, Height = 20.0 });
            ItemsCollection.Add(new ComboBoxItem { Content = new TextBlock { Text = ExportOptionsConstants.ExportOptionsEnum.MaxHeight.GetDescription(), Padding = new Thickness(10.0, 0.0, 0.0, 0.0), FontSize = 10.0, FontWeight = FontWeights.Medium, HorizontalAlignment = HorizontalAlignment.Stretch, Foreground = new SolidColorBrush(Color.FromRgb(245, 245, 245)) }, Tag = ExportOptionsConstants.ExportOptionsEnum.MaxHeight, Height = 20.0 });
            ItemsCollection.Add(new ComboBoxItem { Content = new TextBlock { Text = ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge.GetDescription(), Padding = new Thickness(10.0, 0.0, 0.0, 0.0), FontSize = 10.0, FontWeight = FontWeights.Medium, Foreground = new SolidColorBrush(Color.FromRgb(245, 245, 245)), HorizontalAlignment = HorizontalAlignment.Stretch }, Tag = ExportOptionsConstants.ExportOptionsEnum.MaxLongEdge, Height = 20.0 });
            ItemsCollection.Add(new ComboBoxItem { Content = new TextBlock { Text = ExportOptionsConstants.ExportOptionsEnum.MaxShortEdge.GetDescription(), Padding = new Thickness(10.0, 0.0, 0.0, 0.0), FontSize = 10.0, FontWeight = FontWeights.Medium, Foreground = new SolidColorBrush(Color.FromRgb(245, 245, 245)), HorizontalAlignment = HorizontalAlignment.Stretch }, Tag = ExportOptionsConstants.ExportOptionsEnum.MaxShortEdge, Height = 20.0 });

            // 2. 视频模式（特有选项）
            if (isVideoOptions)
            {
                // Video lists end here, with no user-defined modes, separators or Manage Custom
                // Sizes button.
                FillVideoOptions();
                return;
            }

            // 3.1 添加默认选项
            foreach (var item in YarlsPreferences.CurrentState.YarlsPreferences.CustomDefaultOptionsCollection)
            {
                // Preset entries carry the stored ExportOption in Tag, so selecting one disables
                // the size box and GetCurrentSettings returns that object.
                ItemsCollection.Add(new ComboBoxItem() 
                { 
                    Content = new TextBlock() 
                    {
                        Text = item.Name,
                        Padding = new Thickness(10.0, 0.0, 0.0, 0.0),
                        FontSize = 10,
                        FontWeight = FontWeights.Medium,
                        Foreground = new SolidColorBrush(Color.FromRgb(245, 245, 245)),
                        HorizontalAlignment = HorizontalAlignment.Stretch
                    }, 
                    Tag = item, 
                    Height = 20.0 
                }); 
            }

            // 3.2 如果 自定义选项有值，
            if (YarlsPreferences.CurrentState.YarlsPreferences.CustomOptionsCollection.Any(element => element.IsCustom))
            {
                ItemsCollection.Add(new Separator() { IsManipulationEnabled = false, Padding = new Thickness(0.0) }); // 分割线
                
                // Once any entry is custom, every entry of CustomOptionsCollection is listed,
                // non-custom ones included.
                foreach (var item in YarlsPreferences.CurrentState.YarlsPreferences.CustomOptionsCollection)
                {
                    ItemsCollection.Add(new ComboBoxItem() 
                    { 
                        Content = new TextBlock() 
                        { 
                            Text = item.Name,
                            Padding = new Thickness(10.0, 0.0, 0.0, 0.0),
                            FontSize = 10,
                            FontWeight = FontWeights.Medium,
                            Foreground = new SolidColorBrush(Color.FromRgb(245, 245, 245)),
                            HorizontalAlignment = HorizontalAlignment.Stretch
                        }, 
                        Tag = item, 
                        Height = 20.0 
                    });
                }
            }
            
            // 3.3  添加“当前自定义模式”（如果存在）
            if (currentOption != null && currentOption.IsCustom &&
                YarlsPreferences.CurrentState.YarlsPreferences.CustomOptionsCollection.All(element => element.Id != currentOption.Id) &&
                YarlsPreferences.CurrentState.YarlsPreferences.CustomDefaultOptionsCollection.All(element => element.Id != currentOption.Id))
            {
                // Added only for a custom option found in neither stored collection, so such an
                // option still has an entry to select.
                ItemsCollection.Add(new ComboBoxItem() 
                { 
                    Content = new TextBlock() 
                    {
                        Text = currentOption.Name,
                        Padding = new Thickness(10.0, 0.0, 0.0, 0.0),
                        FontSize = 10,
                        FontWeight = FontWeights.Medium,
                        Foreground = new SolidColorBrush(Color.FromRgb(245, 245, 245)),
                        HorizontalAlignment = HorizontalAlignment.Stretch
                    }, 
                    Tag = currentOption, 
                    Height = 20.0 
                });
            }

            // 3.4 底部操作区（分割线 & Manage Custom Sizes按钮）
            ItemsCollection.Add(new Separator() { IsManipulationEnabled = false, Padding = new Thickness(0.0), Background = new SolidColorBrush(Color.FromRgb(55, 65, 81)) }); // 分割线
            // The button has no Tag, so selecting its index disables the size box and
            // GetCurrentSettings returns the held option.
            ItemsCollection.Add(new System.Windows.Controls.Button()
            { 
                Content = ExportOptionsConstants.ExportOptionsEnum.ManageCustomSizes.GetDescription(), 
                Command = ShowCustomControlCommand 
            }); 
        }

        /// <summary>
        /// Appends one entry per video preset, tagged with the preset itself, after the five
        /// built-in entries.
        /// </summary>
        private void FillVideoOptions() 
        { 
            foreach (var item in YarlsPreferences.CurrentState.YarlsPreferences.CustomDefaultVideoOptionsCollection)
            {
                ItemsCollection.Add(new ComboBoxItem()
                { 
                    Content = new TextBlock()
                    { 
                        Text = item.Name, 
                        Padding = new Thickness(10.0, 0.0, 0.0, 0.0), 
                        FontSize = 11.0, 
                        FontWeight = FontWeights.Medium, 
                        Foreground = new SolidColorBrush(Color.FromRgb(245, 245, 245)), 
                        HorizontalAlignment = HorizontalAlignment.Stretch 
                    }, 
                    Tag = item, 
                    Height = 20.0 
                });
            }
        }

        /// <summary>
        /// 在 Modes 中【区分选中】 这个 导出模式 元素、高度、大小
        /// </summary>
        private void SetSelectedExportOptionElement()
        {
            // Matching is by displayed text: custom options by Name, others by their type's
            // description. Example: a non-custom MaxHeight option matches index 2.
            int index = 0;
            for (; index < ItemsCollection.Count; index++)
            {
                if (ItemsCollection[index] is ComboBoxItem comboItem)
                {
                    if (ExportOption.IsCustom)
                    {   // 如果 传进来的这个 ExpoerOption的 模式 是用户自定义的，
                        // Every ComboBoxItem built by InitExportModes has a TextBlock as Content,
                        // so this cast holds for them.
                        if (((TextBlock)comboItem.Content).Text.Equals(ExportOption.Name)) 
                        {   // 进入界面时，激活的模式 与 已存储的模式设置 匹配 
                            SelectedModeIndex = index;
                            // Written after the index, because the index setter resets Size.
                            Size = ExportOption.Value;
                            return;
                        }
                    }
                    else if (((TextBlock)comboItem.Content).Text.Equals(ExportOption.CurrentType.GetDescription())) 
                    {
                        SelectedModeIndex = index;
                        Size = ExportOption.Value;
                        return;
                    }
                }
            }
            // With no match Original Size is selected; the stored value goes into _size, but Size
            // reads empty while index 0 is selected.
            SelectedModeIndex = 0;
            Size = ExportOption.Value;
        }

        private void RemoveElement()
        {
            // Does nothing when no RemoveAction has been set.
            RemoveAction?.Invoke(ParentElement);
        }

        /// <summary>
        /// 判断 当前 Size输入框 是否可用。
        /// </summary>
        private void SetEditBoxState()
        {
            // Index 0 (Original Size) and negative indexes always disable and clear the box.
            if (SelectedModeIndex > 0)
            {
                if (ItemsCollection[SelectedModeIndex].Tag != null)
                {
                    // Example: selecting MaxWidth at index 1 enables the box and sets Size to
                    // "1200"; MaxWidthAndHeight disables it, as does any preset or user-defined
                    // entry.
                    if (ItemsCollection[SelectedModeIndex].Tag is ExportOptionsConstants.ExportOptionsEnum)
                    {
                        switch ((ExportOptionsConstants.ExportOptionsEnum)ItemsCollection[SelectedModeIndex].Tag)
                        {
                            case ExportOptionsConstants.ExportOptionsEnum.MaxWidthAndHeight:
                                EditBoxIsEnabled = false;
                                break;
                            case ExportOptionsConstants.ExportOptionsEnum.OriginalSize:
                                EditBoxIsEnabled = false;
                                break;
                            default:
                                EditBoxIsEnabled = true;
                                break;
                        }
                    }
                    else if (ItemsCollection[SelectedModeIndex].Tag is ExportOption)
                    {
                        EditBoxIsEnabled = false;
                    }
                }
                else
                {
                    // Separators and the Manage Custom Sizes button have no Tag, so landing on
                    // them disables the box.
                    EditBoxIsEnabled = false;
                }

                // Any previous size text is replaced, so each switch to an editable mode restarts
                // from "1200".
                Size = EditBoxIsEnabled ? DefaultSize.ToString() : string.Empty;
            }
            else
            {
                EditBoxIsEnabled = false;
                Size = string.Empty;
            }
        }

        private void SaveCustomModeChanges(ObservableCollection<CustomModeItem> items)
        {
            // The stored list is saved before UpdateAllControls runs, so the refresh reads the new
            // collection.
            SetCustomModes(items);
            UpdateAllControls?.Invoke();
        }

        /// <summary>
        /// 保存 自定义模式的更改
        /// </summary>
        /// <param name="items">自定义模式元素</param>
        private void SetCustomModes(ObservableCollection<CustomModeItem> items)
        {
            // The stored user-defined list is replaced wholesale by the dialog's items, in their
            // order.
            YarlsPreferences.CurrentState.YarlsPreferences.CustomOptionsCollection.Clear();
            foreach (CustomModeItem item in items)
            {
                var currentElement = item.CustomModeItemViewModel.CurrentSettings;
                // Example: Value "" or "20" becomes "32", while "800" stays; AdditionalValue gets
                // the same floor below. Int32.Parse throws FormatException on non-numeric text,
                // which stops the loop before SavePreferences runs.
                var currentValue = String.IsNullOrEmpty(currentElement.Value) ? MinimalSize : Int32.Parse(currentElement.Value);
                if (currentValue <= MinimalSize)
                {
                    currentElement.Value = MinimalSize.ToString();
                }
                var currentAdditionalValue = String.IsNullOrEmpty(currentElement.AdditionalValue) ? MinimalSize : Int32.Parse(currentElement.AdditionalValue);
                if (currentAdditionalValue <= MinimalSize)
                {
                    currentElement.AdditionalValue = MinimalSize.ToString();
                }
                YarlsPreferences.CurrentState.YarlsPreferences.CustomOptionsCollection.Add(currentElement);
            }
            // Preferences are written once, after the whole list has been rebuilt.
            Helpers.SavePreferences();
        }
    }
}
