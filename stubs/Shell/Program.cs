// Stand-in for the client shell: the host program that loads the download station module.
using System;
using System.Configuration;
using System.Windows.Forms;

namespace Shell
{
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new ShellForm(ConfigurationManager.AppSettings));
        }
    }
}
