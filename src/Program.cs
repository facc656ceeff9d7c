/*
 * Starts the program: one STA thread running the main window until it closes.
 */
using System;
using System.Windows.Forms;

namespace PromptMaster
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
