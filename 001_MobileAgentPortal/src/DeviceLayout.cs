/*
 * Declares the orientations, with Undefined as zero and so the default, plus a per-platform
 * contract for orientation, screen size and hex colours.
 */
namespace MobileAgentPortal
{
    public enum DeviceOrientations
    {
        Undefined = 0,
        Landscape = 1,
        Portrait = 2
    }

    public interface IDeviceLayout
    {
        DeviceOrientations GetOrientation();
        void GetScreenDimension(ScreenDimension sd);
        string GetHeaderBackgroundHex();
        string GetMenuBackgroundHex();
    }

}
