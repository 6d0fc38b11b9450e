/*
 * Lists platforms and device classes in one enum; values run from zero, IOS first.
 */
namespace MobileAgentPortal.Enums
{
    public enum deviceType
    {
        IOS,
        ANDROID,
        WINDOWS_UWP,
        Desktop,
        Tablet,
        Phone
    }
}
