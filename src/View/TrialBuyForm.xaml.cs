/*
 * Trial and purchase window: its constructor fills the year and localized titles, the header drags
 * the window, callers set the button price and remaining trial days, and TextBlock_MouseDown
 * closes it. Each construction stores itself in the static Instance, which BuyFormViewModel uses
 * to close or minimize the window.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using AbSettings;


namespace PDFCompressor.View
{
    /// <summary>
    /// Interaction logic for TrialBuyForm.xaml
    /// </summary>
    public partial class TrialBuyForm : Window
    {
        private const int TestLengthInDays = 30;

        public static TrialBuyForm Instance {get; set; }
        public TrialBuyForm()
        {
            InitializeComponent();
            Year.Text = PDFCompressor.Properties.Settings.Default.Year;
            if (string.IsNullOrWhiteSpace(Year.Text))
            {
                // A blank or whitespace-only Year setting fails construction before Instance is
                // replaced.
                throw new Exception("Year must be defined");
            }
            Instance = this;
            InitWindowDragging();
            string appName = AbSettings.G.S.AppName;
            BoxShotTitle.Text = AbSettings.G.Language.GetEntry("BuyNow", appName);
            BuyTitle.Text = AbSettings.G.Language.GetEntry("BuyTitle", appName);
            
        }

        public void SetPrize(string prize, string normalPrize = "14,90 €")
        {
            this.BuyButton.Content = G.Language.GetEntry("BuyYesButton", prize);
        }

        public void HideProgressBar()
        {
            ProgressBar.Visibility = Visibility.Collapsed;   
            RemainingDays.Text = "";
        }
        public void SetRemainingDays(int remainingDays)
        {
            
            // Only 1 to 30 count as remaining days; 0, negatives and 31 or more show the expired
            // text and an empty bar.
            if (remainingDays <= 0 || remainingDays > TestLengthInDays)
            {
                RemainingDays.Text = G.Language.GetEntry("Sorry30daysUp");
                ProgressBar.Value = 0;
            }
            else
            {
                RemainingDays.Text = G.Language.GetEntry("BuyDaysLeft", remainingDays.ToString(CultureInfo.InvariantCulture));
                ProgressBar.Value = remainingDays;
                
            }
        }
       
        
        private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }

        private void InitWindowDragging()
        {
            Header.MouseLeftButtonDown += (sender, args) => { DragMove(); };
        }
    }
}
