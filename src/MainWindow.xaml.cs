/*
 * Runs the small always-on-top launcher window that opens note windows, hides or shows them all,
 * turns the per-user start-up entry on or off and remembers its own screen position. On load it
 * reads the position from data.xml, sets the start-up menu text from the registry, reopens each
 * file in the save folder as a note and starts a 100 ms timer that blinks the here element. Every
 * note it opens goes into allNotes, which the show/hide item walks. The show/hide item's header
 * text is shared state: while it reads 显示所有便签, no new note is opened.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using System.IO;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Xml.Linq;

namespace dorrovo
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        public Utils myUtils = new Utils();
        /// <summary>
        /// Static and read again on every save, so the position file must exist beside the
        /// executable.
        /// </summary>
        public static string data_path = AppDomain.CurrentDomain.BaseDirectory + "data.xml";
        /// <summary>
        /// Ends in a backslash because file names are appended to it directly when notes are
        /// reopened.
        /// </summary>
        public string savePath = AppDomain.CurrentDomain.BaseDirectory + "save\\";
        /// <summary>
        /// Searched as a plain string, so an extension counts as supported if it appears anywhere
        /// in this text.
        /// </summary>
        public string supportSuffix = "*.txt;*.rtf";
        /// <summary>
        /// Holds every note opened from this window, closed ones included, until ShowOrHideAllNotes
        /// removes those whose note_state is "close".
        /// </summary>
        public List<note> allNotes = new List<note>();
        private DispatcherTimer Timer_Twinkle = new DispatcherTimer();

        public MainWindow()
        {
            InitializeComponent();
            // Keeps the launcher above other windows and out of the taskbar, so it works like a
            // floating widget.
            this.Topmost = true;
            ShowInTaskbar = false;//不在任务栏显示
        }

        /// <summary>
        /// 窗口加载后初始化数据
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs first so the position, the start-up header and the reopened notes are in place
            // before the blinking starts.
            init();

            // Starts the counter low so the first ticks fall into the fast-toggle branch of
            // Timer_func.
            Twinkle_times = 4;
            Timer_Twinkle.Tick += new EventHandler(Timer_func);
            Timer_Twinkle.Interval = new TimeSpan(0, 0, 0, 0, 100);
            Timer_Twinkle.Start();
        }
        /// <summary>
        /// Static, so the counter is shared by every MainWindow instance.
        /// </summary>
        private static int Twinkle_times = 0;
        //func函数会定时执行
        private void Timer_func(object sender, EventArgs e)
        {
            // Trace from 4: at 3, 2, 1 and 0 the opacity flips between o and 1 - o, four flips in
            // all, and at -1 it is set to 0.7 and the counter jumps to 260. From then on it counts
            // 259 down to 198 and jumps back to 260, so the branch at 100 and below is not reached
            // again.
            Twinkle_times --;
            if (Twinkle_times == 200)
            {
                // At 200 the element brightens to 0.7 for two ticks, unless its opacity is 0.6.
                if (here.Opacity != 0.6) { here.Opacity = 0.7; menu.Opacity = 0.8; }
            }
            else if (Twinkle_times == 198)
            {
                if (here.Opacity != 0.6) { here.Opacity = 0.4; menu.Opacity = 0.8; }
                // Goes back to 0.4 and restarts the count, so the short flash repeats about every
                // 6.2 seconds (62 ticks of 100 ms).
                Twinkle_times = 260;
            }
            else if (Twinkle_times <= 100)
            {
                if (Twinkle_times < 0)
                {
                    here.Opacity = 0.7; menu.Opacity = 0.8;
                    Twinkle_times = 260;
                }
                else
                    here.Opacity = 1 - here.Opacity;
            }
        }

        /// <summary>
        /// 初始化视图
        /// </summary>
        private void init()
        {
            //主窗口位置读取 data.xml，如果没有则使用默认位置
            XDocument xmldoc = XDocument.Load(data_path);
            var datas = xmldoc.Element("Datas");
            var location = datas.Element("location").Value;
            if (location != null && !string.IsNullOrEmpty(location))
            {
                // The location is stored as "x,y"; for example "120,340" puts the window at Left
                // 120, Top 340.
                this.Left = Convert.ToInt32(location.Split(',')[0]);
                this.Top = Convert.ToInt32(location.Split(',')[1]);
            }
            else
            {
                //默认位置是屏幕中央
                this.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            // The start-up item shows the registry state, as SetStartUp chooses by its header.
            UpdateBtnState();
            OpenSaveFile();
            // Subscribed only after the saved position has been applied, so restoring it does not
            // write it straight back.
            LocationChanged += new EventHandler(MainWindow_LocationChanged);
        }

        /// <summary>
        /// 开机自动启动设置
        /// </summary>
        public void UpdateBtnState()
        {
            string startPath = AppDomain.CurrentDomain.BaseDirectory + "dorrovo.exe";
            if (File.Exists(startPath))
            {
                // Keeps only the part after the last backslash, which is "dorrovo.exe"; that name
                // is the registry value name.
                string fileName = startPath.Substring(startPath.LastIndexOf("\\") + 1);

                // The current user's Run key, which opens for writing without administrator rights.
                RegistryKey runKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                // When the Run key has to be created it has no entry yet, so the header keeps its
                // XAML text.
                if (runKey == null)
                {
                    runKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");
                }
                else
                {
                    try
                    {
                        if (runKey.GetValue(fileName) == null)
                        {
                            startUp_btn.Header = "设置开机启动";
                        }
                        else
                        {
                            // Shows 取消开机启动 only if the stored path equals this exact executable
                            // path; an entry pointing to another copy counts as not set.
                            if (runKey.GetValue(fileName).ToString() == startPath)
                            {
                                startUp_btn.Header = "取消开机启动";
                            }
                            else
                            {
                                startUp_btn.Header = "设置开机启动";
                            }
                        }

                    }
                    catch (Exception)
                    {
                        // Any failure while reading the value falls back to offering to set
                        // start-up.
                        startUp_btn.Header = "设置开机启动";
                    }

                }
                // Closed on both paths, whether the key was opened or just created.
                runKey.Close();
            }
        }

        /// <summary>
        /// 窗体设置（取消/设置）系统启动
        /// </summary>
		private void SetStartUp(object sender, RoutedEventArgs e)
        {
            string startPath = AppDomain.CurrentDomain.BaseDirectory + "dorrovo.exe";

            // Nothing happens, not even the message, unless dorrovo.exe is in the base directory.
            if (File.Exists(startPath))
            {
                string fileName = startPath.Substring(startPath.LastIndexOf("\\") + 1);

                RegistryKey runKey = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                if (runKey == null)
                    runKey = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run");

                // The choice comes from the header text that UpdateBtnState set, not from a fresh
                // registry read.
                if (startUp_btn.Header.ToString() == "设置开机启动")
                {
                    runKey.SetValue(fileName, startPath);
                    startUp_btn.Header = "取消开机启动";
                }
                else
                {
                    // The false argument means a missing value does not throw.
                    runKey.DeleteValue(fileName, false);
                    startUp_btn.Header = "设置开机启动";
                }
                runKey.Close();

                MessageBox.Show("设置完毕");
            }
        }

        //打开txt/rtf文档
        private void OpenSaveFile()
        {
            // While every note is hidden, the saved files are not reopened.
            if (hide_allNotes_btn.Header.ToString() != "显示所有便签")
            {
                DirectoryInfo TheFolder = new DirectoryInfo(savePath);
                FileInfo[] saveFiles = TheFolder.GetFiles();
                string[] filenameStrs = Array.ConvertAll<FileInfo, string>(saveFiles, s => s.ToString());
                foreach (var file in filenameStrs)
                {
                    note Note1 = new note();
                    // Each file GetFiles returns becomes a note, with no check of its extension.
                    Note1.openFile = savePath + file;
                    allNotes.Add(Note1);
                    Note1.Show();
                }
            }
        }

        /// <summary>
        /// 控制全部便签隐藏/显示
        /// </summary>
		private void ShowOrHideAllNotes(object sender, RoutedEventArgs e)
        {
            //删除已经关闭的窗体
            for (int i = 0; i < allNotes.Count; )
            {
                // Removes in place and moves the index forward only when nothing was removed, so
                // the item that slides into slot i is not skipped.
                if (allNotes[i].note_state == "close")
                {
                    allNotes.RemoveAt(i);
                    continue;
                }
                i++;
            }
            if (allNotes.Count == 0) return;//没有便签

            // The first remaining note's visibility decides the direction: if it is Hidden, every
            // note is shown, otherwise every note is hidden, whatever the others' state.
            Visibility change_to = allNotes[0].Visibility;
            if (change_to == Visibility.Hidden)
            {
                hide_allNotes_btn.Header = "隐藏所有便签";
            }
            else
            {
                // This header text also stops double-click, OpenFile and OpenSaveFile from opening
                // notes while they are hidden.
                hide_allNotes_btn.Header = "显示所有便签";
            }

            foreach (var note in allNotes)
            {
                if (change_to == Visibility.Hidden)
                {
                    note.Visibility = Visibility.Visible;
                }
                else
                {
                    note.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// 主窗口位置记录到data.xml
        /// </summary>
        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            // Reloads and rewrites the whole file on each LocationChanged event, so a drag saves
            // many times.
            XDocument xmldoc = XDocument.Load(data_path);
            var datas = xmldoc.Element("Datas");
            // Whole numbers, as init reads them with Convert.ToInt32; with display scaling Left
            // and Top can have fractions.
            datas.Element("location").Value = (int)this.Left + "," + (int)this.Top;
            xmldoc.Save(data_path);
        }


        /// <summary>
        /// 主窗口菜单栏
        /// </summary>
		private void Button_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove needs the left button to be down, which this MouseLeftButtonDown handler
            // ensures.
            this.DragMove();//左键双击打开note/左键长按托住界面
        }
        private void Label_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A new note is blocked while all notes are hidden, so it cannot appear among them.
            if (hide_allNotes_btn.Header.ToString() != "显示所有便签")
            {
                note thisnote = new note();
                allNotes.Add(thisnote);
                thisnote.Show();
            }
        }

        //关闭
		private void CloseForm(object sender, RoutedEventArgs e)
        {
            // Ends the whole process with exit code 0 at once, the open note windows included.
            Environment.Exit(0);// 关闭当前进程并为操作系统提供退出代码以表示当前进程状态
        }
        //关于
		private void ShowAbout(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("版本：1.3.3\n时间：200907\n制作：notewriter\n");
        }
        //教程
		private void ShowJiaoCheng(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("0.重要：【可以自动保存了，默认rtf格式】\n1.左键拖动\n2.左键双击打开一个便签\n3.右键显示菜单" +
                "\n4.便签 第一个左键拖动，右键菜单\n5.便签 隐/显" +
                "\n6.便签 +-按钮改变整体/选中文字大小" +
                "\n7.便签（黑白红...）改变选中文字颜色" +
                "\n8.鼠标移开，透明度降低，增加加“呼吸灯”" +
                "\n9.可以设置开机启动 \n");
        }

        //打开保存文件
		private void OpenFile(object sender, RoutedEventArgs e)
        {
            // No file is opened while all notes are hidden, as with double-click.
            if (hide_allNotes_btn.Header.ToString() == "显示所有便签") return;
            string[] files = myUtils.Add_File_Click("文件|*.txt;*.rtf", false);
            // An empty array means the dialog was cancelled.
            if (files.Length < 1) return;
            // The lowered extension is searched inside supportSuffix; for example ".TXT" becomes
            // ".txt", which is found at index 1.
            if (supportSuffix.IndexOf(System.IO.Path.GetExtension(files[0]).ToLower()) < 0)
                return;

            note thisnote = new note();
            thisnote.openFile = files[0];
            allNotes.Add(thisnote);
            thisnote.Show();
        }

        //鼠标进入/离开菜单
        private void menu_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Brightens both elements while the pointer is over the menu.
            here.Opacity = 0.9; menu.Opacity = 1;
        }
        private void menu_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Restores the same 0.7 and 0.8 that the timer uses as its resting values.
            here.Opacity = 0.7; menu.Opacity = 0.8;
        }
    }
}
