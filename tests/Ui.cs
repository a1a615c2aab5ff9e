/*
 * Shared helpers for the UI tests. Shown opens a form at the origin and drains its startup
 * messages. When, Answer and CloseMessages poll Application.OpenForms on a 50 ms WinForms Timer so
 * they can act on forms opened inside a modal message loop. Find and Raise reach nested controls
 * and protected methods, and Preview renders a print document to images and counts its dark
 * pixels. Timer ticks run only while a message loop is pumping on the test thread, so When and
 * Answer must be set up before the call that opens the modal form.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Reflection;
using System.Windows.Forms;

namespace EVDEFEN.Tests
{
    /// <summary>
    /// 各测试共用的窗体操作: 显示窗体, 等窗体打开, 回答消息框, 找控件, 调用受保护的 On 方法, 数预览页上的墨迹
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// 第一个符合 match 的可见窗体打开后执行 action (在模态窗体的消息循环中)
        /// </summary>
        internal static void When(Func<Form, bool> match, Action<Form> action)
        {
            // This is the WinForms timer, so Tick runs on the UI thread inside whatever loop is
            // pumping, including a dialog's ShowDialog loop.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                {
                    if (f.Visible && match(f))
                    {
                        // Disposing the timer before running action ensures the action runs once,
                        // even if it opens another matching form or outlasts the interval.
                        timer.Dispose();
                        action(f);
                        return;
                    }
                }
            };
            timer.Start();
        }

        /// <summary>
        /// 在 (0,0) 处显示放有 controls 的窗体 (客户区 width x height), 并处理完显示时的消息
        /// </summary>
        internal static Form Shown(int width, int height, params Control[] controls)
        {
            Form f = new Form() { StartPosition = FormStartPosition.Manual, Location = new Point(0, 0), ClientSize = new Size(width, height) };
            f.Controls.AddRange(controls);
            f.Show();
            // Ten rounds of pumping and a 10 ms sleep let layout and paint messages be handled
            // before the caller inspects the form. The caller owns the returned form and closes it
            // by disposing it.
            for (int i = 0; i < 10; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
            return f;
        }

        /// <summary>
        /// 消息框的 "标题|文字" (Mono 的消息框自己画提示文字, 文字只在它的字段 msgbox_text 中); 不是消息框时为 null
        /// </summary>
        internal static string Message(Form box)
        {
            // A missing field yields null, which is how forms that are not message boxes are told
            // apart. For example, the title "Save" and the text "Done?" give "Save|Done?".
            FieldInfo text = box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return text == null ? null : box.Text + "|" + text.GetValue(box);
        }

        /// <summary>
        /// 下一个消息框打开时把它的 "标题|文字" 交给 text, 并以 result 作答
        /// </summary>
        internal static void Answer(DialogResult result, Action<string> text)
        {
            When(f => Message(f) != null, f =>
            {
                text(Message(f));
                // Setting DialogResult on a modal form closes it and makes ShowDialog return
                // result.
                f.DialogResult = result;
            });
        }

        /// <summary>
        /// 执行 action, 其间打开的消息框都关掉; 返回各框的 "标题|文字;"
        /// </summary>
        internal static string CloseMessages(Action action)
        {
            // Each tick closes at most one box. The break ends the loop right after the close,
            // before OpenForms is enumerated further. Two boxes give a result such as "A|x;B|y;".
            string seen = "";
            Timer timer = new Timer() { Interval = 50 };
            timer.Tick += delegate
            {
                foreach (Form open in Application.OpenForms)
                {
                    string text = Message(open);
                    if (text != null && open.Visible)
                    {
                        seen += text + ";";
                        open.Close();
                        break;
                    }
                }
            };
            timer.Start();
            // Boxes close only while action pumps messages, for instance inside a message box's
            // modal loop. The finally block stops the timer even when action throws.
            try { action(); }
            finally { timer.Stop(); timer.Dispose(); }
            return seen;
        }

        /// <summary>
        /// Searches depth first in Controls order, testing each child before its descendants, and
        /// returns the first match or null. A null match accepts any control of type T.
        /// </summary>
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
        /// 调用控件受保护的 On 方法（如同用户双击列表、按下 "…" 按钮）
        /// </summary>
        internal static void Raise(Control c, string method, params object[] args)
        {
            // Matches only by name and parameter count, and invokes the first such method it
            // finds. Inherited protected methods are included, and when none matches nothing is
            // called.
            foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.NonPublic | BindingFlags.Instance))
            {
                if (m.Name == method && m.GetParameters().Length == args.Length)
                {
                    m.Invoke(c, args);
                    return;
                }
            }
        }

        /// <summary>
        /// 把预览窗口的文档再画到预览页上: 返回页数与第一页上的墨迹点数
        /// </summary>
        internal static int Preview(PrintPreviewDialog dialog, out int pages)
        {
            // The preview controller renders each page to an image instead of a printer, and Print
            // runs the document's page events through it.
            PreviewPrintController preview = new PreviewPrintController();
            dialog.Document.PrintController = preview;
            dialog.Document.Print();
            PreviewPageInfo[] info = preview.GetPreviewPageInfo();
            pages = info.Length;
            // At least one page is expected. Sampling every second pixel each way checks a quarter
            // of the page and counts as ink each sample with a brightness under 0.5.
            Bitmap page = (Bitmap)info[0].Image;
            int inked = 0;
            for (int x = 0; x < page.Width; x += 2)
                for (int y = 0; y < page.Height; y += 2)
                    if (page.GetPixel(x, y).GetBrightness() < 0.5f) inked++;
            return inked;
        }
    }
}
