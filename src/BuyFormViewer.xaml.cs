/*
 * Shows the upgrade window. The constructor fills its text blocks from the trial state, and
 * analytics counts each visibility change and each upgrade click. The yes element opens the
 * purchase link for the current language and then closes the window. The no element only closes
 * it.
 */
namespace PDFCompressor {
            using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media.Animation;
    using System.Windows.Controls.Primitives;
    using PDFCompressor.Business.Common;
    using System.Windows.Input;
    using AbGui;

	/// <summary>
	/// Interaction logic for BuyFormViewer.xaml
	/// </summary>
    public partial class BuyFormViewer : ShadowedWindow {
        /// <summary>
        /// InitializeComponent has to run first, because the named text blocks written below exist
        /// only after it.
        /// </summary>
        public BuyFormViewer() {
            this.InitializeComponent();
            WindowLogic.SetWindowOwnerToMainWindow(this);
            // While the trial runs the text runs show what is left of it; once it is over they
            // tell so.
            if (C.Is30DayTrialOverCheck(C.NewMajorVersionDefinedBy.HigherMajorVersionNumber) == false) {
                FirstTextBlock.Text = C.L.In30DaysTrial;
                FirstTextBlockTitle.Text = "Testversion";
                FirstTextBlock2.Text = C.L.In30DaysTrial2;
                FirstTextBlock3.Text = C.L.In30DaysTrial3;
                FirstTextBlockDays.Text = C.DaysToGo.Days.ToString();
                FirstTextBlockUses.Text = ReducedVersionLogic.UsesLeft(10).ToString();
            } else {
                FirstTextBlockTitle.Text = C.L.TrialOverTitle;
                FirstTextBlock.Text = C.L.TrialOver;
            }
        }

        private void m_yes_MouseDown(object sender, MouseButtonEventArgs e) {
            AbGui.Models.Analytics.IncrementOnce("UpgradeClick", 1);

            // A German UI takes the German link, and any other language takes the English one.
            string link = C.L.IsGerman() ? AbSettings.G.S.BuyLink_de : AbSettings.G.S.BuyLink_en;
            
            // If Process.Start throws for the link, InternetTools.OpenURL gets the same link
            // instead, and the window closes in both cases.
            try {
                System.Diagnostics.Process.Start(link);
            } catch (Exception ex) {
                AbCommons.Internet.InternetTools.OpenURL(link);
            }

            this.Close();
        }

        private void m_no_MouseDown(object sender, MouseButtonEventArgs e) {
            this.Close();
        }

        /// <summary>
        /// IsVisibleChanged fires on hiding as well as on showing, so this runs on both changes;
        /// IncrementOnce decides whether repeated calls add up.
        /// </summary>
        private void BuyFormViewer_OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e) {
            AbGui.Models.Analytics.IncrementOnce("UpgradeScreenShown", 1);
        }

        private bool ConvertsLeft() {
            return ReducedVersionLogic.UsesLeft(10) == 0;
        }

        /// <summary>
        /// Uses the same check and argument as the constructor, so a binding on this agrees with
        /// the branch the constructor took.
        /// </summary>
        public bool IsTrialOver {
            get { return C.Is30DayTrialOverCheck(C.NewMajorVersionDefinedBy.HigherMajorVersionNumber); }
        }

        public string MainText {
            get { return C.L.In30DaysTrial; }
        }
    }
}
