/*
 * Tests the 30-day trial check and the count of uses in the reduced version. The constructor sets
 * the stored trial major version to 1 before each test, and each test writes the install date it
 * needs, so no result depends on the order the tests run in.
 */
using System;
using AbSettings;
using PDFCompressor.Business.Common;
using Xunit;

namespace PDFCompressor.Tests
{
    public class TrialTests
    {
        private const string InstallDate = "SettingKeyVeryFirstTimeInstallDate";

        public TrialTests()
        {
            TestEnvironment.Init();
            G.Sk.SetEntry("SettingKeyTrialMajorVersion", 1);
        }

        private static bool IsOver()
        {
            // Every check uses the rule that only a higher major version number starts a new
            // trial.
            return C.Is30DayTrialOverCheck(C.NewMajorVersionDefinedBy.HigherMajorVersionNumber);
        }

        [Fact]
        public void TrialLastsThirtyDaysFromTheInstallDate()
        {
            G.Sk.SetEntry(InstallDate, DateTime.Now);
            Assert.False(IsOver());
            // An install date of now is not over and leaves exactly 30 days.
            Assert.Equal(TimeSpan.FromDays(30), C.DaysToGo);

            G.Sk.SetEntry(InstallDate, DateTime.Now.AddDays(-31));
            Assert.True(IsOver());
            // 31 days ago is over, and the days left are clamped to zero, not negative.
            Assert.Equal(TimeSpan.Zero, C.DaysToGo);
        }

        [Fact]
        public void OnlyAHigherMajorVersionStartsANewPeriod()
        {
            G.Sk.SetEntry(InstallDate, DateTime.Now.AddDays(-31));
            // A stored version of 0 is lower than the current one, so the test expects a fresh
            // 30-day period despite the old date.
            G.Sk.SetEntry("SettingKeyTrialMajorVersion", 0);
            Assert.False(IsOver());
            Assert.Equal(30, C.DaysToGo.Days);

            // The check before this one is expected to have stored the current version, so moving
            // the date back again does end the trial.
            G.Sk.SetEntry(InstallDate, DateTime.Now.AddDays(-31));
            Assert.True(IsOver());

            // With no install date stored, the trial counts as over.
            G.Sk.RemoveEntry(G.Sk.GetEntry(InstallDate));
            Assert.True(IsOver());
        }

        [Fact]
        public void UsesCountDownToTheLimit()
        {
            ReducedVersionLogic.ResetUses();
            Assert.Equal(10, ReducedVersionLogic.UsesLeft());

            // Each use lowers the count: 10 left at first, 9 after one use.
            Assert.False(ReducedVersionLogic.AddUse());
            Assert.Equal(9, ReducedVersionLogic.UsesLeft());
            for (int i = 0; i < 9; i++)
            {
                Assert.False(ReducedVersionLogic.AddUse());
            }

            // After ten uses no uses are left, and the eleventh call returns true; UsesLeft stays
            // at 0.
            Assert.True(ReducedVersionLogic.AddUse());
            Assert.Equal(0, ReducedVersionLogic.UsesLeft());

            ReducedVersionLogic.ResetUses();
            Assert.Equal(10, ReducedVersionLogic.UsesLeft());
        }
    }
}
