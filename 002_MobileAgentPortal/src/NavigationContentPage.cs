/*
 * Abstract base for the app's HTML-driven screens. A subclass builds its page markup through
 * GetScreenHtml and wires the web callback through SetPageCallback. The page carries its
 * navigation entry, its question list and the saved policy and quote IDs that its callbacks read
 * back. Both IDs start at -1 until they are assigned.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace MobileAgentPortal
{
    public abstract class NavigationContentPage : ContentPage
    {

        private List<IQuestions> screenQuestions;
        private string _htmlPage;
        private Screen_Navigation contentScreenNavigation;

        /// <summary>
        /// Receives the incoming data and the navigation entry being shown, and returns the
        /// finished HTML for that screen.
        /// </summary>
        public abstract string GetScreenHtml(string data, Screen_Navigation nextScreen);
        public abstract void SetPageCallback(string html);

        public string HtmlPage { get => _htmlPage; set => _htmlPage = value; }

        public Screen_Navigation ContentScreenNavigation 
        { 
            get => contentScreenNavigation; 
            set => contentScreenNavigation = value; 
        }

        public List<IQuestions> ScreenQuestions 
        { 
            get => screenQuestions; 
            set => screenQuestions = value; 
        }
       
        /// <summary>
        /// ID of the saved policy this page works on.
        /// </summary>
        private long savedPolicyId = -1;
        public long SavedPolicyId 
        { 
            get => savedPolicyId; 
            set => savedPolicyId = value; 
        }
        
        /// <summary>
        /// ID of the saved quote this page works on.
        /// </summary>
        private long savedQuoteId = -1;
        public long SavedQuoteId { 
            get => savedQuoteId; 
            set => savedQuoteId = value; 
        }
        
        /// <summary>
        /// Displays an alert on the main thread.
        /// </summary>
        public void display(string title, string message, string buttonName = "OK")
        {
            // DisplayAlert is marshalled to the main thread and not awaited, so display returns
            // before the user dismisses the alert.
            Device.BeginInvokeOnMainThread(() =>
            {
                DisplayAlert(title, message, buttonName);
            }); 
        }
    }
}
