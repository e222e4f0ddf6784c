/*
 * A topmost window that stays out of the taskbar; its load handler does nothing.
 */
using System.Windows;
using System.Windows.Controls;

namespace dorrovo
{
    /// <summary>
    /// Window_insert.xaml 的交互逻辑
    /// </summary>
    public partial class Window_insert : Window
    {
        public Window_insert()
        {
            InitializeComponent();
            this.Topmost = true;
            ShowInTaskbar = false;//不在任务栏显示
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

            
        }

    }
}
