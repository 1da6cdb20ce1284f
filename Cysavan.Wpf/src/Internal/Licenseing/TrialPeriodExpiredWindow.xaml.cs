/*
 * Window whose hyperlinks open their target outside the application and whose button closes it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Navigation;

namespace Cysavan.Wpf.Internal.Licenseing
{
    [ToolboxItem(false)]
    public partial class TrialPeriodExpiredWindow : Window
    {
        public TrialPeriodExpiredWindow()
        {
            InitializeComponent();
        }

        void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            // The link's absolute URI is started as a process; marking the event handled stops
            // further navigation handling.
            Process.Start(new ProcessStartInfo(e.Uri.AbsoluteUri));
            e.Handled = true;
        }

        void button1_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
