/*
 * Checks that the saved-data database, opened through the Android SQLite wrapper, stores policy
 * numbers, returns only those for a given saved policy id, and leaves its database file in the
 * device's personal folder.
 */
using System;
using System.IO;
using System.Linq;
using DRATEVIO.Droid;
using Xunit;

namespace MobileAgentPortal.Tests
{
    [Collection("device")]
    public class SQLiteAndroidTests
    {
        private readonly DeviceFixture device;

        public SQLiteAndroidTests(DeviceFixture device)
        {
            this.device = device;
        }

        [Fact]
        public void SavedDataIsCopiedFromTheRawResourceAndQueriedWithParameters()
        {
            DRABEVODatabase db = new DRABEVODatabase(new SQLite_Android(DBType.SavedData));
            db.SavePolicyNumber_Query(new policies { id = -1, savedpolicyid = 9107, policy_number = "DR9000101" });
            db.SavePolicyNumber_Query(new policies { id = -1, savedpolicyid = 9108, policy_number = "DR9000102" });
            // Two rows share savedpolicyid 9107 and one uses 9108, so the 9107 query must return
            // exactly the first and third numbers; sorting makes the check independent of row
            // order.
            db.SavePolicyNumber_Query(new policies { id = -1, savedpolicyid = 9107, policy_number = "DR9000103" });

            Assert.Equal(new[] { "DR9000101", "DR9000103" }, db.GetSavedPolicyNumbers(9107).Select(p => p.policy_number).OrderBy(n => n));
            Assert.True(File.Exists(Path.Combine(device.Personal, "savedData.db3")));
        }
    }
}
