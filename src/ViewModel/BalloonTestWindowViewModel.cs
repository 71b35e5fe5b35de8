/*
 * Exposes seven commands for a test window, each building one kind of notification popup and
 * handing it to C.N.Balloon with slide animation. Six popups are passed bare with the shared
 * _popUpDuration; the bug popup first gets a BugBalloonModel data context with localized texts, an
 * image path and a bug report built from a fresh exception.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AbGui.Controls.NotifyIcon;
using AbGui.NotifyIcon;
using AbSettings;
using PDFCompressor.ViewModel.Commands;

namespace PDFCompressor.ViewModel
{
    public class BalloonTestWindowViewModel : ViewModelBase
    {
        #region Constructors

        public BalloonTestWindowViewModel()
        {
            // Constructed once here; the properties keep public setters, so a caller can swap a
            // command after construction.
            ShowBugPopupButton = new ExecuteDelegateCommand(ShowBugPopup);
            ShowDefaultNotificationPopupButton = new ExecuteDelegateCommand(ShowDefaultNotificationPopup);
            ShowNetworkIssuePopupButton = new ExecuteDelegateCommand(ShowNetworkIssuePopup);
            ShowPromotionNotificationPopupButton = new ExecuteDelegateCommand(ShowPromotionNotificationPopup);
            ShowRegistrationPopupButton = new ExecuteDelegateCommand(ShowRegistrationPopup);
            ShowSocialPopupButton = new ExecuteDelegateCommand(ShowSocialPopup);
            ShowUpdateAvailablePopupButton = new ExecuteDelegateCommand(ShowUpdateAvailablePopup);
        }

        #endregion Constructors

        #region Properties

        public ICommand ShowBugPopupButton { get; set; }

        public ICommand ShowDefaultNotificationPopupButton { get; set; }

        public ICommand ShowNetworkIssuePopupButton { get; set; }

        public ICommand ShowPromotionNotificationPopupButton { get; set; }

        public ICommand ShowRegistrationPopupButton { get; set; }

        public ICommand ShowSocialPopupButton { get; set; }

        public ICommand ShowUpdateAvailablePopupButton { get; set; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Duration argument shared by six popups; ShowBugPopup passes 5000 instead, so changing
        /// this does not affect it.
        /// </summary>
        private int _popUpDuration = 15000;

        private void ShowBugPopup()
        {
            var popup = new BugPopup2();
            var exception = new Exception("BLAAAA");

            // The close button is shown and the show-exception button hidden; the main button is
            // made visible further down.
            BugBalloonModel vm = new BugBalloonModel(exception)
                {
                    IsCloseButtonVisible = true,
                    IsShowExceptionButtonVisible = false,

                };
            // Hands LocalizeVMFields the model, the AbGui.LanguageStrings type and a map pairing
            // the names ButtonText and Text with key strings.
            LanguageFactory.LocalizeVMFields(
                vm, 
                typeof(AbGui.LanguageStrings), 
                new Dictionary<string, string>
                    {
                        {"ButtonText", "AbCore.AbGui.CommonWords.Close"},
                        {"Text", "AbCore.AbGui.ThanksForReportingBug"}
                    });

            vm.ImageSourcePath = "/Images/ant-128.png";
            vm.IsMainButtonVisible = true;

            // The report combines exception info for the same exception, a null second argument,
            // app info and client OS info.
            vm.Report = new AbCommons.BugReports.BugReport(new AbCommons.BugReports.ExceptionInfo(exception), null, new AbCommons.BugReports.AppInfo(), new AbCommons.BugReports.ClientOS());
            // The data context is set before the popup is handed on.
            popup.DataContext = vm;
            C.N.Balloon(popup, 5000, PopupAnimation.Slide, false);
        }

        /// <summary>
        /// The remaining six methods differ only in popup type.
        /// </summary>
        private void ShowUpdateAvailablePopup()
        {
            var popup = new UpdateAvailablePopup();
            C.N.Balloon(popup, _popUpDuration, PopupAnimation.Slide, false);
        }

        private void ShowSocialPopup()
        {
            var popup = new SocialPopup();
            C.N.Balloon(popup, _popUpDuration, PopupAnimation.Slide, false);
        }

        private void ShowRegistrationPopup()
        {
            var popup = new RegistrationSuccessfulPopup();
            C.N.Balloon(popup, _popUpDuration, PopupAnimation.Slide, false);
        }

        private void ShowPromotionNotificationPopup()
        {
            var popup = new PromotionNotificationPopup();
            C.N.Balloon(popup, _popUpDuration, PopupAnimation.Slide, false);
        }

        private void ShowNetworkIssuePopup()
        {
            var popup = new NetworkIssuePopup();
            C.N.Balloon(popup, _popUpDuration, PopupAnimation.Slide, false);
        }

        private void ShowDefaultNotificationPopup()
        {
            var popup = new DefaultNotificationPopup();
            C.N.Balloon(popup, _popUpDuration, PopupAnimation.Slide, false);
        }

        #endregion Methods
    }
}
