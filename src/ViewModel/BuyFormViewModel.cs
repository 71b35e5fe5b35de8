/*
 * Commands for the trial purchase window: buy opens one of two shop addresses, chosen by
 * C.L.IsGerman(), through Helper.CreateProcess, while close and minimize act on
 * TrialBuyForm.Instance.
 */
using System.Windows;
using System.Windows.Input;
using AbGui;
using AbSettings;
using PDFCompressor.View;
using PDFCompressor.ViewModel.Commands;

namespace PDFCompressor.ViewModel
{
    public class BuyFormViewModel : ViewModelBase
    {
        public BuyFormViewModel()
        {
            BuyCommandButton = new ExecuteDelegateCommand(BuyCommand);
            CloseButton = new ExecuteDelegateCommand(CloseApplication);
            MinimizeButton = new ExecuteDelegateCommand(MinimizeApplication);
        }

        private static void BuyCommand()
        {
            Helper.CreateProcess(C.L.IsGerman()
                                     ? "http://shop.example/index?add=35&coupon=upgradeoffer"
                                     : "http://shop-intl.example/index?add=1035&coupon=upgradeoffer");
        }

        private static void CloseApplication()
        {
            // Needs a TrialBuyForm to have been constructed, otherwise Instance is null and this
            // throws; with several forms only the last one created is affected.
            TrialBuyForm.Instance.Close();
        }

        private static void MinimizeApplication()
        {
            TrialBuyForm.Instance.WindowState = WindowState.Minimized;
        }

        public ICommand BuyCommandButton { get; set; }
        public ICommand CloseButton { get; set; }
        public ICommand MinimizeButton { get; set; }

    }
}
