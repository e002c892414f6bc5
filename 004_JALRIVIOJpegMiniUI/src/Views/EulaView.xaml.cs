/*
 * Shows the license agreement as HTML in an embedded browser and reports the user's choice through
 * DialogResult. The constructor hands UpdateUrl to the view model, loads the initial text from an
 * application resource, and then blocks address navigation. Accept and Cancel both close the
 * window, setting true and false respectively.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace JALRIVIO.JpegMini.UI.Views
{
    public sealed partial class EulaView : Window
    {

        public EulaView()
        {
            InitializeComponent();

            // Gives the view model a way to make this window re-read EulaUrl and redisplay it.
            EulaViewModel.UpdateUrl = UpdateUrl;

            // Here EulaUrl is resolved as a relative application resource URI, while UpdateUrl
            // opens the same value with StreamReader as a file path.
            using (Stream stream = Application.GetResourceStream(new System.Uri(EulaViewModel.EulaUrl, System.UriKind.Relative)).Stream)
            using (StreamReader sr = new StreamReader(stream))
            {
                webBrowser.NavigateToString(sr.ReadToEnd());

                // Hooked after the initial NavigateToString, so any later navigation to an address,
                // such as a clicked link, is cancelled and the agreement stays on screen.
                webBrowser.Navigating += new NavigatingCancelEventHandler(OnNavigating);
            }

            
        }

        void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            // Only navigations that carry an address are cancelled, so string content loaded later
            // by UpdateUrl can still display.
            if (e.Uri != null)
                e.Cancel = true;   
        }

        void OnAcceptClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult requires the window to have been opened with ShowDialog.
            this.DialogResult = true;
            this.Close();          
        }

        void OnCancelClick(object sender, RoutedEventArgs e)
        {                                 
            this.DialogResult = false;
            this.Close();
        }

        void UpdateUrl()
        {
            using (StreamReader sr = new StreamReader(EulaViewModel.EulaUrl))
            {
                webBrowser.NavigateToString(sr.ReadToEnd());
            }
       
        }

       
    }
}
