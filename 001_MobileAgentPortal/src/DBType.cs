/*
 * Names two database kinds; values start at one, so zero matches neither.
 */
namespace MobileAgentPortal
{
    public enum DBType
    {
        Configuration = 1,
        SavedData = 2
    }
}
