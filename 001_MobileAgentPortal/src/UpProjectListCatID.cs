namespace MobileAgentPortal
{
    /// <summary>
    /// Categories whose personal info screen checks the beneficiaries.
    /// </summary>
    public enum UpProjectListCatID
    {
        MonumentSilverGuard,
        MonumentGoldGuard,
        MonumentGoldGuardPlus
    }
}
