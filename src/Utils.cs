/*
 * Holds two file helpers: one appends a line of text to a file beside the executable, and one
 * shows an open-file dialog and returns the chosen paths, or an empty array when cancelled.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace dorrovo
{
    public class Utils
    {
        //写入文件
        public void WriteText(string data, string fileName)
        {
            //写入文件的路径
            string strPath = AppDomain.CurrentDomain.BaseDirectory + fileName;
            // Append mode creates the file if it is missing and adds to the end otherwise.
            FileStream file = new FileStream(strPath, FileMode.Append);
            //创建文件写入工具
            StreamWriter sw = new StreamWriter(file, Encoding.Default);
            //写文件
            sw.WriteLine(data);
            // Closing the writer flushes the line and also closes the underlying FileStream.
            sw.Close();
        }

        //添加文件
        public string[] Add_File_Click(string filter, bool multi)
        {
            Microsoft.Win32.OpenFileDialog m_dlg = new Microsoft.Win32.OpenFileDialog();
            m_dlg.Multiselect = multi;
            m_dlg.Title = "请选择文件";
            m_dlg.Filter = filter;

            // ShowDialog returns a nullable bool, so the comparison with true treats both cancel
            // and null as no choice.
            if (m_dlg.ShowDialog() == true)
            {
                return m_dlg.FileNames;
            }
            // Callers check Length instead of null.
            return new string[0];
        }
    }
}
