using System;
using System.IO;
using System.Linq;
using DRATEVIO.Droid;
using Xunit;

namespace MobileAgentPortal.Tests
{
    public class SQLiteAndroidTests
    {
        [Fact]
        public void SavedDataIsCopiedFromTheRawResourceAndQueriedWithParameters()
        {
            string home = Directory.CreateTempSubdirectory("device").FullName;
            Environment.SetEnvironmentVariable("HOME", home);
            Xamarin.Forms.Forms.Init(Android.App.Application.Context, null);

            DRABEVODatabase db = new DRABEVODatabase(new SQLite_Android(DBType.SavedData));
            db.SavePolicyNumber_Query(new policies { id = -1, savedpolicyid = 7, policy_number = "DR0000101" });
            db.SavePolicyNumber_Query(new policies { id = -1, savedpolicyid = 8, policy_number = "DR0000102" });
            db.SavePolicyNumber_Query(new policies { id = -1, savedpolicyid = 7, policy_number = "DR0000103" });

            Assert.Equal(new[] { "DR0000101", "DR0000103" }, db.GetSavedPolicyNumbers(7).Select(p => p.policy_number).OrderBy(n => n));
            Assert.True(File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "savedData.db3")));
        }
    }
}
