/*
 * Shows a newsletter sign-up form and then restarts the app. Name and Email feed ShouldSendData,
 * which is true only for a non-empty name and an address that MailAddress accepts. Submit starts a
 * background thread that posts the form-encoded name, email and app version to the staging or
 * production endpoint and logs the reply. Whatever the outcome, it restarts the app and then
 * reports any connection error through ErrorMessageHeader, ErrorText and ErrorVisible. Skip aborts
 * a pending submit and restarts at once. Dispose also aborts the thread.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using JALRIVIO.JPEGMini.Common;
using JALRIVIO.JPEGMini.Common.GoogleAnalytics.GA4;
using JALRIVIO.JpegMini.UI.Commands;
using JALRIVIO.JpegMini.UI.Constants;
using JALRIVIO.JpegMini.UI.ViewModels.Trial;
using JALRIVIO.JpegMini.UI.ViewModels.Trial.Interfaces;

namespace JALRIVIO.IxriNix.UI.ViewModels.Trial
{
    public sealed class TrialTipsViewModel : ViewModelBase, IDisposable, ITrialTipsViewModel
    {
        /// <summary>
        /// Both endpoint paths are resolved through ServerAddress on each read. GetCurrentUri picks
        /// one using TconfManager.IsStaging.
        /// </summary>
        private static string BaseUrl => SharedServices.SharedServices.ServerAddress("app_services/winapp/newsletter_signup");
        private static string StagingUrl => SharedServices.SharedServices.ServerAddress("staging/app_services/winapp/newsletter_signup");
        private static readonly string SUBMIT_TEXT = "Get Started!";
        private static readonly string SUBMIT_TEXT_WAITING = "Submiting...";
        private static readonly string CONNECTION_ERROR_HEADER = "Connection Error";
        private static readonly string DETAILS_MISSING_ERROR_HEADER = "Details Missing";
        private string _name = string.Empty;
        private string _email = string.Empty;
        private bool _isSubmitEnabled;
        private string _submitButtonContent = string.Empty;
        private string _errorText = string.Empty;
        private string _errorHeader = string.Empty;
        private Visibility _errorVisible;
        private string _appStartText = string.Empty;
        private static readonly Thickness SUBMIT_THICKNESS = new Thickness( 100, 12, 10, 10 );
        private static readonly Thickness SUBMIT_THICKNESS_WAITING = new Thickness( 100, 12, 10, 10 );
        /// <summary>
        /// Filled once in the constructor, for example "Version " followed by
        /// TconfManager.CurrentVersion.
        /// </summary>
        private readonly string _version = string.Empty;
        private Thickness _paddingThickness;
        private Visibility _btnSkipVisibility;

        public string Version
        {
            get { return _version; }
        }

        public string WelcomeMessageHeader
        {
            get { return _welcomeHeaderText; }
        }

        public string WelcomeMessageHeader2
        {
            get { return _welcomeHeaderText2; }
        }

        public string WelcomeMessageHeader3
        {
            get { return _welcomeHeaderText3; }
        }

        public string WelcomeMessageHeader4
        {
            get { return _welcomeHeaderText4; }
        }

        /// <summary>
        /// Fixed heading lines, exposed read-only through the WelcomeMessageHeader properties.
        /// </summary>
        private readonly string _welcomeHeaderText = "Great Tips";
        private readonly string _welcomeHeaderText2 = "Once a Month!";
        private readonly string _welcomeHeaderText3 = "We'll send you a digest of articles,  ";
        private readonly string _welcomeHeaderText4 = "updates and optimization tips";
        private Thread _registerThread;

        public TrialTipsViewModel()
        {
            _version = string.Format("Version {0}", TconfManager.CurrentVersion);
        }
        /// <summary>
        /// Raises ShouldSendData as well, so anything bound to it re-evaluates as the user types.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Compared by value, so setting null stores null without throwing.
                if( _name != value )
                {
                    _name = value;
                    OnPropertyChanged( nameof( Name ) );
                    OnPropertyChanged( nameof( ShouldSendData ) );
                }
            }
        }
        /// <summary>
        /// Like Name, a change to Email also re-raises ShouldSendData.
        /// </summary>
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                if( _email != value )
                {
                    _email = value;
                    OnPropertyChanged( nameof( Email ) );
                    OnPropertyChanged( nameof( ShouldSendData ) );
                }
            }
        }
        public ICommand Skip
        {
            get
            {
                // Any submit still running is aborted before the restart, so it can't post or
                // restart a second time.
                return new RelayCommand<object>( ( o ) =>
                {
                    if( _registerThread != null && _registerThread.IsAlive )
                    {
                        _registerThread.Abort();
                    }
                    RestartApp();
                } );
            }
        }

        public string AppStartText
        {
            get
            {
                return _appStartText;
            }
            set
            {
                if( _appStartText != value )
                {
                    _appStartText = value;
                    OnPropertyChanged( nameof( AppStartText ) );
                }
            }
        }

        public Visibility BtnSkipVisibility
        {
            get
            {
                return _btnSkipVisibility;
            }
            set
            {
                if( _btnSkipVisibility != value )
                {
                    _btnSkipVisibility = value;
                    OnPropertyChanged( nameof( BtnSkipVisibility ) );
                }
            }
        }
        public string ErrorMessageHeader
        {
            get
            {
                return _errorHeader;
            }
            set
            {
                if( _errorHeader != value )
                {
                    _errorHeader = value;
                    OnPropertyChanged( nameof( ErrorMessageHeader ) );
                }
            }
        }
        public string ErrorText
        {
            get
            {
                return _errorText;
            }
            set
            {
                if( _errorText != value )
                {
                    _errorText = value;
                    OnPropertyChanged( nameof( ErrorText ) );
                }
            }
        }
        public Visibility ErrorVisible
        {
            get
            {
                return _errorVisible;
            }
            set
            {
                if( _errorVisible != value )
                {
                    _errorVisible = value;
                    OnPropertyChanged( nameof( ErrorVisible ) );
                }
            }
        }

        /// <summary>
        /// Private wrapper over _registerThread, used by Submit. Skip and Dispose read the field
        /// directly.
        /// </summary>
        private Thread RegisterThread
        {
            get
            {
                return _registerThread;
            }
            set
            {
                _registerThread = value;
            }
        }
        public ICommand Submit
        {
            get
            {
                // Submit does not check ShouldSendData itself; it relies on the bound button being
                // disabled. Each click aborts any running submit and starts a new background
                // thread. The GA4 sign-up event is posted as soon as the thread starts, not when
                // the post succeeds.
                return new RelayCommand<object>( ( o ) =>
                {

                    if( RegisterThread != null && RegisterThread.IsAlive )
                    {
                        RegisterThread.Abort();
                    }
                    RegisterThread = new Thread(SendUserData) {IsBackground = true};
                    RegisterThread.Start();
                    Ga4Tracker.Current.PostEvent(GA4Parameters.EventType.newsletter_signup, new System.Collections.Generic.Dictionary<GA4Parameters.EventScopeDimensions, GA4Parameters.EventScopeDimensionsValues>
                        {
                        {GA4Parameters.EventScopeDimensions.nsus, GA4Parameters.EventScopeDimensionsValues.post_activation}
                    });
                } );
            }
        }
        public bool ShouldSendData
        {
            get
            {
                return !string.IsNullOrEmpty( Name ) && !string.IsNullOrEmpty( Email ) && IsValidEmail( Email );
            }
        }

        /// <summary>
        /// Runs on the register thread. The callback maps an error message to the error panel, and
        /// an empty message hides the panel. ClearData is passed as the action that runs before the
        /// request.
        /// </summary>
        public void SendUserData()
        {
            Action<string> dataSent = ( errorMessage ) =>
            {
                if( !string.IsNullOrEmpty( errorMessage ) )
                {
                    ErrorMessageHeader = CONNECTION_ERROR_HEADER;
                    ErrorVisible = Visibility.Visible;
                    ErrorText = errorMessage;
                }
                else
                {
                    ErrorVisible = Visibility.Hidden;
                    ErrorText = string.Empty;
                }
            };
            SendUserDataInfo( Name, Email, dataSent, ClearData);
        }

        private string GetCurrentUri()
        {
            return TconfManager.IsStaging ? StagingUrl : BaseUrl;
        }

        private static string GetAppVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        /// <summary>
        /// Steps run in order: the trial event, then beforeAction, then building and sending the
        /// POST. doneAction runs only after RestartApp, and it is skipped when null.
        /// </summary>
        private  void SendUserDataInfo( string name, string email, Action<string> doneAction, Action beforeAction )
        {
            var uri = GetCurrentUri();
            string errorMessage = string.Empty;

            CommonHelpers.TrialActiveEvent();
            beforeAction.Invoke();
            var request = (HttpWebRequest)WebRequest.Create( uri );
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // Name and email are percent-escaped, with null sent as empty. For example, "Ann Lee"
            // becomes "Ann%20Lee". The version is the executing assembly's version.
            var data = "client=IxriNix-pro&version=" + GetAppVersion() + "&sales-channel=Direct"
                       + "&name=" + Uri.EscapeDataString( name ?? string.Empty ) + "&email=" + Uri.EscapeDataString( email ?? string.Empty );
            CommonHelpers.LogInfo( LoggerService.Current, "Submit email url: " + uri );
            CommonHelpers.LogInfo( LoggerService.Current, "Submit email data: " + data );
            // The escaped body is plain ASCII, so the byte count set as ContentLength matches what
            // is written.
            byte[] byteArray = Encoding.ASCII.GetBytes( data );
            request.ContentLength = byteArray.Length;
            Stream stream = null;
            try
            {
                CommonHelpers.LogInfo( LoggerService.Current, "request.GetRequestStream" );
                // The request stream is disposed right after writing, and the response is
                // requested only after that.
                using( var streamIn = request.GetRequestStream() )
                {
                    CommonHelpers.LogInfo( LoggerService.Current, $"stream.Write data length = {byteArray.Length}" );
                    streamIn.Write( byteArray, 0, byteArray.Length );
                }

                CommonHelpers.LogInfo( LoggerService.Current, "request.GetResponse" );
                var response = (HttpWebResponse)request.GetResponse();

                CommonHelpers.LogInfo( LoggerService.Current, "request.GetResponseStream" );
                stream = response.GetResponseStream();
                if( stream != null )
                {
                    var readString = new StreamReader( stream ).ReadToEnd();
                    CommonHelpers.LogInfo( LoggerService.Current, "Submit email response: " + readString );
                }
            }
            catch( WebException webException )
            {
                // Only WebException is caught and turned into the "Connection error" message. Any
                // other exception escapes the background thread.
                CommonHelpers.LogError( LoggerService.Current, "Error submiting response " + webException.Message );
                errorMessage = "Connection error";
            }
            finally
            {
                // Closes the response stream even when reading the reply fails.
                stream?.Close();
            }

            // Restarts whether or not the post succeeded.
            RestartApp();

            if (doneAction != null)
            {
                doneAction.Invoke(errorMessage);
            }
        }

        /// <summary>
        /// Launches a new copy of the current executable, then shuts down. If MainModule is null,
        /// it only shuts down.
        /// </summary>
        private void RestartApp()
        {
            var app = Process.GetCurrentProcess().MainModule;
            if( app != null )
            {
                var startInfo = new ProcessStartInfo( app.FileName );
                var startProc = new Process {StartInfo = startInfo};
                startProc.Start();
            }
            CommonHelpers.ShutdownApplication();
        }

        private void ClearData()
        {
            ErrorVisible = Visibility.Hidden;
            ErrorText = string.Empty;
        }
        public void Dispose()
        {
            if( _registerThread != null && _registerThread.IsAlive )
            {
                _registerThread.Abort();
            }
        }

        /// <summary>
        /// MailAddress throws FormatException on a malformed address. Catching every exception
        /// turns any failure into false.
        /// </summary>
        private bool IsValidEmail( string email )
        {
            try
            {
                if( string.IsNullOrEmpty( email ) )
                {
                    return false;
                }
                new MailAddress( email );
                return true;
            }
            catch( Exception )
            {
                return false;
            }
        }
    }
}
