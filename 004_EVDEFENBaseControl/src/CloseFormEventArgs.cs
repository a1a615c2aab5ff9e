/*
 * Carries the form that a close request refers to. CancelClose reads and writes the inherited
 * Cancel flag, so setting either one gives the same result.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace EVDEFEN.BaseControl
{
    public class CloseFormEventArgs : CancelEventArgs
    {
        private Form m_frm;
        public bool CancelClose
        {
            get
            {
                return base.Cancel;
            }
            set
            {
                base.Cancel = value;
            }
        }
        public Form Form
        {
            get
            {
                return m_frm;
            }
        }

        public CloseFormEventArgs(Form frm)
        {
            m_frm = frm;
        }
    }
}
