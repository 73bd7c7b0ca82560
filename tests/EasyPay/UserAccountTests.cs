/*
 * Tests the account's user cache and default login against a JSON file that is unique to each
 * test. The constructor points the default account at that file and clears its user, and Dispose
 * deletes the file, so every test starts with no cached user. WriteCache serializes a UserInfo
 * with a backdated UpdateDate straight to the file, which lets the login tests choose how old the
 * cache is.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using EasyPay;
using Xunit;

namespace VideoEditor.Tests.EasyPay
{
    public class UserAccountTests : IDisposable
    {
        readonly BaseUserAccount account = UserAccountHelper.DefaultAccount;
        /// <summary>
        /// A new GUID-named file per test instance keeps the tests from reading each other's cache.
        /// </summary>
        readonly string cachePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");

        public UserAccountTests()
        {
            account.UserCachePath = cachePath;
            account.User = null;
        }

        public void Dispose()
        {
            // File.Delete does not throw for a missing file, so tests that never write the cache
            // still dispose cleanly.
            File.Delete(cachePath);
        }

        [Fact]
        public void ListingOrdersAddOnsByMonthsAscending()
        {
            // MicrosoftUserAccount orders the listing with OrderBy(v => v).
            var items = new[] { 13, 1, 12, 0, 3 }.Select(t => new PrivilegeItem { VIPType = t }).ToArray();
            Assert.Equal(new int?[] { 0, 1, 3, 12, 13 }, items.OrderBy(v => v).Select(v => v.VIPType));
        }

        [Fact]
        public void UserCacheIsWrittenAndReadBack()
        {
            Assert.Null(account.GetUserCache());
            account.User = new BaseUserAccount.UserInfo { UserName = "张 三", IsVIP = true, ExpiredDate = "2030-01-01" };
            account.SetUserCache();
            var cached = account.GetUserCache();
            Assert.Equal(("张 三", true, "2030-01-01"), (cached.UserName, cached.IsVIP, cached.ExpiredDate));
            // SetUserCache must stamp UpdateDate with the current time; the one-minute bound
            // leaves room for a slow run.
            Assert.True((DateTime.Now - cached.UpdateDate).TotalMinutes < 1);
        }

        void WriteCache(int daysOld)
        {
            var user = new BaseUserAccount.UserInfo { UserName = "cached", IsVIP = true, UpdateDate = DateTime.Now.AddDays(-daysOld) };
            File.WriteAllText(cachePath, JsonSerializer.Serialize(user));
        }

        [Fact]
        public async Task DefaultLoginTakesACacheOlderThanSevenDaysWithoutTheStore()
        {
            WriteCache(8);
            // With the default argument, an eight-day-old cache is enough to log in.
            Assert.True(await account.DefaultUserLoginAsync());
            Assert.Equal("cached", account.User.UserName);
            Assert.Equal(LoginStatus.Suc, account.CurrentLoginStatus);
        }

        [Theory]
        [InlineData(8, false)]
        [InlineData(1, true)]
        public async Task DefaultLoginOtherwiseAsksTheStore(int daysOld, bool useCache)
        {
            // The store only answers on Windows: reaching it fails here, and the cache is not taken.
            WriteCache(daysOld);
            await Assert.ThrowsAnyAsync<Exception>(() => account.DefaultUserLoginAsync(useCache));
            // When the store call throws, no user is set and the status stays Loading, for both
            // the old cache without useCache and the fresh cache with it.
            Assert.Null(account.User);
            Assert.Equal(LoginStatus.Loading, account.CurrentLoginStatus);
        }
    }
}
