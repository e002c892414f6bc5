/*
 * Shows the choice offered when an activation is refused because too many activations are in use.
 * The dialog holds an activation code and an ActivationViewModel, and both must be set before
 * Deactivate runs. Cancel clears ShouldRetry and closes the window. Deactivate queues
 * DeactivateOtherLicense with the stored code and closes the window. ShouldRetry starts true, so
 * whoever reads it after the window closes sees false only when Cancel was used.
 */
using System;
using System.Windows;
using System.Windows.Input;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.ViewModels;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;

namespace JALRIVIO.IxriNix.UI.ViewModels.Trial
{
    public sealed class ActivationNumberExceededErrorViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Backing field for ActivationCode, read by Deactivate as the code passed to
        /// DeactivateOtherLicense.
        /// </summary>
        private string _activationCategory;

        public string ActivationCode
        {
            get
            {
                return _activationCategory;
            }
            set
            {
                _activationCategory = value;
            }
        }

        /// <summary>
        /// Must be set before Deactivate runs; if it is null, the queued call throws
        /// NullReferenceException on the dispatcher.
        /// </summary>
        private ActivationViewModel _activationCodeViewModel;

        public ActivationViewModel ActivationCodeViewModel
        {
            get
            {
                return _activationCodeViewModel;
            }
            set
            {
                _activationCodeViewModel = value;
            }
        }

        /// <summary>
        /// Defaults to retrying; only clicking Cancel turns it off.
        /// </summary>
        public ActivationNumberExceededErrorViewModel()
        {
            ShouldRetry = true;
        }

        /// <summary>
        /// Each read builds a new command. The parameter is expected to be the dialog window; any
        /// other value skips the close, but ShouldRetry is still set to false.
        /// </summary>
        public ICommand Cancel
        {
            get
            {
                return new RelayCommand<object>( ( o ) =>
                {
                    ShouldRetry = false;
                    var win = o as Window;
                    if( o is Window )
                    {
                        win.Close();
                    }

                } );
            }
        }

        public ICommand Deactivate => new RelayCommand<object>( ( o ) =>
                                                               {
                                                                   // BeginInvoke only queues the deactivation. When
                                                                   // this runs on the UI thread, the window close below
                                                                   // happens first and the deactivation runs
                                                                   // afterwards. ShouldRetry stays true on this path.
                                                                   Application.Current.Dispatcher.BeginInvoke( new Action( () =>
                                                                   {
                                                                       ActivationCodeViewModel.DeactivateOtherLicense( ActivationCode );

                                                                   } ), null );
                                                                   if( o is Window win )
                                                                   {
                                                                       win.Close();
                                                                   }
                                                               } );

        private bool _shouldRetry;

        /// <summary>
        /// The setter is private, so only the constructor (true) and Cancel (false) change it.
        /// </summary>
        public bool ShouldRetry
        {
            get
            {
                return _shouldRetry;
            }
            private set
            {
                _shouldRetry = value;
            }
        }

        public void Dispose()
        {
            return;
        }

        private void DeactivateClicked()
        {
            ActivationCodeViewModel.DeactivateOtherLicense( ActivationCode );
        }
    }
}
