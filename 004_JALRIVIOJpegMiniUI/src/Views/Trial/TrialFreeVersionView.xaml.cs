/*
 * On the first Loaded event only, if the current license file is missing and an older V2 license
 * file holds a non-empty receipt, the receipt is converted and the TrialStartViewModel data
 * context is asked to show the old-license extend window.
 */
using System.Windows;
using System.Windows.Controls;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using JALRIVIO.JpegMini.UI.ViewModels.Trial.V2License;

namespace JALRIVIO.JpegMini.UI.Views.Trial
{
    /// <summary>
    /// Interaction logic for TrialFreeVersionView.xaml
    /// </summary>
    public partial class TrialFreeVersionView
    {
        /// <summary>
        /// Cleared on the first Loaded event, so the license check runs once per instance even when
        /// Loaded fires again.
        /// </summary>
        private bool _firstLoad = true;
        public TrialFreeVersionView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (_firstLoad)
            {
                _firstLoad = false;
                if (YL_ActivationManager.Current.YlLicenseInfo.LicenseFileDoesntExist)
                {
                    if (!LicenseHelper.IsV2FileExists())
                    {
                        // A missing V2 file or an empty receipt ends the check quietly, with no
                        // window shown.
                        return;
                    }

                    var receipt = LicenseHelper.GetV2ReceiptFromFile();
                    if (string.IsNullOrEmpty(receipt))
                    {
                        return;
                    }

                    ((TrialStartViewModel)DataContext).ShowOldLicenseExtendWindow(V2LicenseManager.ConvertToYarlsFromFile(receipt));
                }
            }
        }
    }
}
