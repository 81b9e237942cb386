/*
 * Dialog for the user's name, mail and description. OK sets DialogResult to true, which closes it
 * and makes ShowDialog return true.
 */
using System.Windows;

namespace SOLRAVIK.ExceptionLogger
{
    /// <summary>
    /// Interaction logic for UserDetailsWindow.xaml
    /// </summary>
    public partial class UserDetailsWindow : Window
    {
        public UserDetailsWindow()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
