/*
 * Window that can be dragged with the left mouse button wherever Mouse_Down is wired; its button
 * hides it instead of closing it, so the same instance can be shown again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace RelayOutput.UI
{
    public partial class ConfigureUploader
    {
        public ConfigureUploader()
        {
            InitializeComponent();
        }

        private void Mouse_Down(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left)
                DragMove();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }
    }
}
