namespace MobileAgentPortal
{
    /// <summary>
    /// An application questions screen, shown and saved as the membership screen is.
    /// </summary>
    public class AppticalPage : LANDEZOMembershipPage
    {
        public override void SetPageCallback(string html)
        {
            DRABEVOApp.PageCallback.SetPageCallback(html, this, "AppticalPage");
        }
    }
}
