/*
 * Displays stored log text in an editable page, lets the user pick another day's log, and uploads
 * log files over FTP. The constructor adds a label, a separator and an editor holding today's log
 * under the fixed code "test". It then styles the date picker, label and upload button that come
 * from the XAML. Choosing a date reloads the editor, and the upload handler reports its result in
 * an alert.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAgentPortal
{
    public partial class LoggerView : ContentPage
    {
        /// <summary>
        /// A single editor shared by the constructor and the date handler, which both replace its
        /// text.
        /// </summary>
        Editor editor = new Editor();
        public LoggerView()
        {
            // This must run first because it creates stackLayOutMain, lblLogDate, dtPicker and
            // btnUploadFiles from the XAML used below.
            InitializeComponent();

            Label label1 = new Label { Text = "Log Text" };
            label1.VerticalOptions = LayoutOptions.Start;
            label1.HorizontalOptions = LayoutOptions.Start;
            label1.Margin = new Thickness(20, 5, 0, 0);
            stackLayOutMain.Children.Add(label1);


            DateTime logDT = DateTime.Now;
            string logger = DependencyService.Get<IGTLLogger>().GetLogText(logDT, "test");
            editor.Text = logger;
            editor.VerticalOptions = LayoutOptions.FillAndExpand;
            editor.HorizontalOptions = LayoutOptions.FillAndExpand;
            stackLayOutMain.Children.Add(new BoxView { Color = Color.Black, WidthRequest = 100, HeightRequest = 2} );
            stackLayOutMain.Children.Add(editor);

            lblLogDate.Margin = new Thickness(20, 20, 0, 0);
            dtPicker.Margin = new Thickness(20, 18, 0, 0);
            btnUploadFiles.Margin = new Thickness(20, 10, 0, 0);
            // Each date chosen in the picker reloads the editor with that day's log.
            dtPicker.DateSelected += DtPicker_DateSelected;
            dtPicker.BackgroundColor = Color.Silver;
            editor.Margin = new Thickness(10, 0, 10, 0);
        }

        private void DtPicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            string logger = DependencyService.Get<IGTLLogger>().GetLogText(dtPicker.Date, "test");
            editor.Text = logger;
        }



        private async void OnUploadClicked(object sender, EventArgs args)
        {
            try
            {
                FTPItem fItem = new FTPItem();
                fItem.URL = "ftp://203.0.113.10/";
                // The upload account is a setting of the device, not part of the app.
                fItem.UserName = Environment.GetEnvironmentVariable("LOG_FTP_USER");
                fItem.Password = Environment.GetEnvironmentVariable("LOG_FTP_PASSWORD");

                // An exception from the upload or from the completion alert goes to the catch,
                // which shows its message.
                DependencyService.Get<IGTLFTPUploader>().UploadFiles(fItem, "test");
                await DisplayAlert("Log Upload", "File Upload Complete!", "OK");
            }
            catch (Exception ex)
            {
                await DisplayAlert("Log Upload", "Error uploading logs - " + ex.Message, "OK");
            }

        }
    }
}
