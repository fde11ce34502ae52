/*
 * Shows modal, OK-only message boxes with fixed captions and matching icons, and blocks until the
 * user closes them. ShowException displays only the exception's Message, with neither its type nor
 * its stack trace.
 */
using System;
using System.Windows.Forms;

namespace PelsaTec.AutoUpgrader
{
    /// <summary>
    /// 消息提示框
    /// </summary>
    public class Msg
    {
        public static void Warning(string msg)
        {
            MessageBox.Show(msg, "警告", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        public static void ShowError(string msg)
        {
            MessageBox.Show(msg, "错误", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowInformation(string msg)
        {
            MessageBox.Show(msg, "提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowException(Exception ex)
        {
            MessageBox.Show(ex.Message, "异常", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
