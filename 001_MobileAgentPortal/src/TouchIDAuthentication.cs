namespace MobileAgentPortal
{
    /// <summary>
    /// The platform's fingerprint sign-in.
    /// </summary>
    public interface TouchIDAuthentication
    {
        bool IsFingerprintAuthenticationPossible();
    }
}
