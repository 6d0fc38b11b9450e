/*
 * Saved quote row for SQLite: data is required and at most 4000 long, and agentcode and Key aren't
 * stored as columns.
 */
using SQLite;

namespace MobileAgentPortal
{
    public class SavedQuotes
    {
        [PrimaryKey]
        public long Id { get; set; }

        [MaxLength(4000), NotNull]
        public string data { get; set; }

        [Ignore]
        public string agentcode { get; set; }

        [Ignore]
        public string Key { get; set; }
    }
    
}
