/*
 * Starts the Windows Forms application with the login window as its main form.
 */
using System;
using System.Windows.Forms;

namespace DTUTool
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new frm_Login());
        }
    }
}
