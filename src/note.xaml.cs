using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace dorrovo
{
    /// <summary>
    /// note.xaml 的交互逻辑
    /// </summary>
    public partial class note : Window
    {
        // 便签对应的文件，新便签为空，第一次保存时在 save 文件夹新建
        public string openFile;
        // 关闭后为 "close"，MainWindow.ShowOrHideAllNotes 据此移除
        public string note_state;

        public note()
        {
            InitializeComponent();
            this.Topmost = true;
            ShowInTaskbar = false;//不在任务栏显示
        }

        /// <summary>
        /// openFile 在构造之后才设置，所以在加载时读入文件
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (File.Exists(openFile))
            {
                using (FileStream fs = File.OpenRead(openFile))
                    AllText().Load(fs, FileFormat());
            }
            // Attached after loading, so reading the file does not write it back.
            content.TextChanged += Content_TextChanged;
        }

        //自动保存：每次改动都写回文件
        private void Content_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(openFile))
            {
                // Time for order, GUID so that two notes of the same second get two files.
                openFile = ((MainWindow)Application.Current.MainWindow).savePath
                    + DateTime.Now.ToString("yyyyMMddHHmmss_") + Guid.NewGuid().ToString("N") + ".rtf";
            }
            using (FileStream fs = File.Create(openFile))
                AllText().Save(fs, FileFormat());
        }

        // .rtf 按 rtf 读写，其余按纯文本
        private string FileFormat()
        {
            return Path.GetExtension(openFile).ToLower() == ".rtf" ? DataFormats.Rtf : DataFormats.Text;
        }

        private TextRange AllText()
        {
            return new TextRange(content.Document.ContentStart, content.Document.ContentEnd);
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            note_state = "close";
        }

        //第一个左键拖动
        private void Label_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }

        //关闭便签，文件保留
        private void CloseNote(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        //+-改变选中文字大小，没有选中时改变整体
        private void FontBigger(object sender, RoutedEventArgs e)
        {
            ChangeFontSize(2);
        }
        private void FontSmaller(object sender, RoutedEventArgs e)
        {
            ChangeFontSize(-2);
        }
        private void ChangeFontSize(double step)
        {
            TextRange range = content.Selection.IsEmpty ? AllText() : content.Selection;
            // Mixed sizes give no single value, so the size of the first character is taken.
            TextPointer start = range.Start.GetInsertionPosition(LogicalDirection.Forward);
            double size = (double)new TextRange(start, start).GetPropertyValue(TextElement.FontSizeProperty);
            if (size + step > 0)
                range.ApplyPropertyValue(TextElement.FontSizeProperty, size + step);
        }

        //黑白红改变选中文字颜色
        private void SetColor(object sender, RoutedEventArgs e)
        {
            content.Selection.ApplyPropertyValue(TextElement.ForegroundProperty, ((Button)sender).Tag);
        }
    }
}
