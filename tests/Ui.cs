using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// 各测试共用的窗体操作: 等窗体打开, 找控件, 数预览页上的墨迹
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// 第一个符合 match 的可见窗体打开后执行 action (在模态窗体的消息循环中)
        /// </summary>
        internal static void When(Func<Form, bool> match, Action<Form> action)
        {
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.Visible && match(f))
                    {
                        timer.Dispose();
                        action(f);
                        return;
                    }
                }
            };
            timer.Start();
        }

        internal static T Find<T>(Control root, Func<T, bool> match = null) where T : Control
        {
            foreach (Control c in root.Controls)
            {
                if (c is T && (match == null || match((T)c))) return (T)c;
                T found = Find<T>(c, match);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// 把预览窗口的文档再画到预览页上: 返回页数与第一页上的墨迹点数
        /// </summary>
        internal static int Preview(PrintPreviewDialog dialog, out int pages)
        {
            PreviewPrintController preview = new PreviewPrintController();
            dialog.Document.PrintController = preview;
            dialog.Document.Print();
            PreviewPageInfo[] info = preview.GetPreviewPageInfo();
            pages = info.Length;
            Bitmap page = (Bitmap)info[0].Image;
            int inked = 0;
            for (int x = 0; x < page.Width; x += 2)
                for (int y = 0; y < page.Height; y += 2)
                    if (page.GetPixel(x, y).GetBrightness() < 0.5f) inked++;
            return inked;
        }
    }
}
