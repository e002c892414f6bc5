using System;
using System.Windows;
using System.Windows.Input;
using JALRIVIO.IxriNix.UI.Commands;
using JALRIVIO.IxriNix.UI.Constants;

namespace JALRIVIO.IxriNix.UI.ViewModels.Trial
{
    /// <summary>
    /// Dialog view model shown when the activation limit is reached; it lets the user deactivate
    /// another machine or cancel.
    /// </summary>
    public sealed class ActivationNumberExceededErrorViewModel : ViewModelBase, IDisposable
    {
        private string _activationCategory;

        /// <summary>
        /// Holds the code passed to DeactivateOtherLicense; the backing field name differs from the
        /// property.
        /// </summary>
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

        private ActivationCodeViewModel _activationCodeViewModel;

        public ActivationCodeViewModel ActivationCodeViewModel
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
        /// Defaults to retrying; only reading Cancel turns it off.
        /// </summary>
        public ActivationNumberExceededErrorViewModel()
        {
            ShouldRetry = true;
        }

        public ICommand Cancel
        {
            get
            {
                // Set inside the getter, so ShouldRetry becomes false as soon as a binding reads
                // Cancel, even if it is never clicked.
                ShouldRetry = false;
                return new RelayCommand<object>( ( o ) =>
                {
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
                                                                   // Deactivation is queued on the dispatcher, so the
                                                                   // window closes first and the call runs afterwards;
                                                                   // ActivationCodeViewModel must be set by then.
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
