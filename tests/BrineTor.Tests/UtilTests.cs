/*
 * Checks that interval values scale by their unit, and that start-with-Windows adds and removes a
 * named value under the current user's Run registry key.
 */
namespace BrineTor.Tests
{
    using System;
    using BrineTor.Utils;
    using Microsoft.Win32;
    using Xunit;

    public class UtilTests
    {
        [Fact]
        public void IntervalsFollowTheirUnits()
        {
            Assert.Equal(TimeSpan.FromMinutes(3), Util.GetDuration(3, Units.Minutes));
            Assert.Equal(TimeSpan.FromHours(3), Util.GetDuration(3, Units.Hours));
            Assert.Equal(TimeSpan.FromDays(3), Util.GetDuration(3, Units.Days));
            Assert.Equal(TimeSpan.FromHours(2), Util.GetDurationUpdate(2, UpdateUnits.Hours));
            Assert.Equal(TimeSpan.FromDays(2), Util.GetDurationUpdate(2, UpdateUnits.Days));
            // Two weeks must give 14 days, so a week counts as seven days.
            Assert.Equal(TimeSpan.FromDays(14), Util.GetDurationUpdate(2, UpdateUnits.Weeks));
        }

        [Fact]
        public void StartWithWindowsAddsAndRemovesTheRunValue()
        {
            const string runKey = @"Software\Microsoft\Windows\CurrentVersion\Run";
            // The stored value only has to contain the path, so extra text around it still passes.
            Util.AddToStartup("BrineTorTest", "/opt/brinetor/BrineTor.exe");
            using (var key = Registry.CurrentUser.OpenSubKey(runKey))
                Assert.Contains("/opt/brinetor/BrineTor.exe", (string)key.GetValue("BrineTorTest"));

            // After removal the named value is gone, so GetValue returns null.
            Util.RemoveToStartup("BrineTorTest");
            using (var key = Registry.CurrentUser.OpenSubKey(runKey))
                Assert.Null(key.GetValue("BrineTorTest"));
        }
    }
}
