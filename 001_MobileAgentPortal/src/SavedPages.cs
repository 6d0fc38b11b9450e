/*
 * Saved screen data as an SQLite row, keyed by ID and tied to a quote through QuoteID.
 */
using SQLite;

namespace MobileAgentPortal
{
    public class SavedPages
    {
        [PrimaryKey]
        public long ID { get; set; }
        public long QuoteID { get; set; }
        public string Data { get; set; }
        public string ScreenName { get; set; }
    }
}
