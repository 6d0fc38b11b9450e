/*
 * A popup that shows whether Touch ID is on and lets the user toggle it, reset stored credentials,
 * or close the popup. The constructor reads the login service's Touch ID flag, a string compared
 * with "true", to set the status label, its colour and the button caption. The click handlers call
 * the login service, show an alert, and close the popup on the main thread after a successful
 * change.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace MobileAgentPortal
{
    public partial class TouchIDEnable : Rg.Plugins.Popup.Pages.PopupPage
    {
        public TouchIDEnable()
        {
            InitializeComponent();

            if(DRABEVOApp.LoginService.GetTouchID() == "true")
            {
                touchIDStatus.Text = "Touch ID is Enabled";
                touchIDStatus.TextColor = Color.Green;
                TouchID_Button.Text = "Disable Touch ID";
            }
            else
            {
                touchIDStatus.Text = "Touch ID is Disabled";
                touchIDStatus.TextColor = Color.Red;
                TouchID_Button.Text = "Enable Touch ID";
            }
        }

        private async void TouchID_Button_Clicked(object sender, EventArgs e)
        {
            // Device support is checked on each click, so on devices without fingerprint setup the
            // toggle only shows an alert.
            bool fingerprintIsPossible = DependencyService.Get<TouchIDAuthentication>().IsFingerprintAuthenticationPossible();

            if (fingerprintIsPossible)
            {
                if (DRABEVOApp.LoginService.GetTouchID() == "true")
                {
                    // Disabling counts any result other than "false" as success, whereas enabling
                    // below needs exactly "true".
                    if (DRABEVOApp.LoginService.DisableTouchID() != "false")
                    {
                        await DisplayAlert("Touch ID Disabled", "Touch ID was successfully disabled!", "Ok");
                        // The popup closes only after the user dismisses the alert; on failure it
                        // stays open so the user can try again.
                        Device.BeginInvokeOnMainThread(() => {
                            PopupNavigation.Instance.PopAsync(true);
                        });
                    }
                    else
                    {
                        await DisplayAlert("Touch ID Disabled", "Touch ID was not disabled. Please try again.", "Ok");
                    }
                }
                else
                {
                    if(DRABEVOApp.LoginService.EnableTouchID() == "true")
                    {
                        await DisplayAlert("Touch ID Enabled", "Touch ID was successfully enabled!", "Ok");
                        Device.BeginInvokeOnMainThread(() => {
                            PopupNavigation.Instance.PopAsync(true);
                        });
                    }
                    else
                        await DisplayAlert("Touch ID Enabled", "Touch ID was not enabled. Please try again.", "Ok");
                }
            }
            else
                await DisplayAlert("Touch ID Unavailable", "Touch ID is not supported/set up on this device.", "Ok");
        }

        private async void TouchID_Reset_Button_Clicked(object sender, EventArgs e)
        {
            // The reset skips the fingerprint support check and shows the success alert without
            // looking at any result.
            DRABEVOApp.LoginService.DeleteCredentials();
            await DisplayAlert("Touch ID Reset", "Touch ID was successfully reset. You may reenable it after logging in to the app again.", "Ok");
            Device.BeginInvokeOnMainThread(() => {
                PopupNavigation.Instance.PopAsync(true);
            });
        }

        private void Cancel_Button_Clicked(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() => {
                PopupNavigation.Instance.PopAsync(true);
            });
        }
    }
}
