namespace MobileAgentPortal
{
    /// <summary>
    /// An application questions screen, built and saved as the personal info screen is.
    /// </summary>
    public class AMLPage : PersonalInfoPage
    {
        public override void SetPageCallback(string html)
        {
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "AMLPage");
        }
    }
}
