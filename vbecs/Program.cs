using System;
using System.Collections.Generic;
using System.Configuration;
using System.Windows.Forms;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.Common.StrRes;
using renrelio.vbecs.GUI;

namespace vbecs
{
    /// <summary>
    /// The desktop program's start: logs the user on and opens the screen its command line names.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The screens, by the name the command line gives them; each opens its form from the arguments that follow.
        /// </summary>
        private static readonly Dictionary<string, Func<string[], Form>> Screens = new Dictionary<string, Func<string[], Form>>
        {
            { "automatedtesting", arguments => WPF.PresentationLayer.UC115.AutomatedTestingScreens.OpenPatientSelection() },
            { "automatedtestingunits", arguments => WPF.PresentationLayer.UC115.AutomatedTestingScreens.OpenBloodUnitReview() },
        };

        [STAThread]
        private static int Main(string[] args)
        {
            Func<string[], Form> openScreen;
            if (args.Length == 0 || !Screens.TryGetValue(args[0], out openScreen))
            {
                Console.Error.WriteLine("usage: vbecs <screen> <arguments>   (screens: " + string.Join(", ", Screens.Keys) + ")");
                return 2;
            }

            Application.EnableVisualStyles();
            // The operating-system user logs on to the division of the settings, if that division knows them.
            string divisionCode = ConfigurationManager.AppSettings["DivisionCode"];
            VbecsUser user = VbecsUser.GetVbecsUser(Environment.UserName, divisionCode);
            if (user == null)
            {
                GuiMessenger.ShowMessageBox(SysErrMsg.Common.UnknownVbecsUser(Environment.UserName, divisionCode));
                return 1;
            }
            LogonUser.LogonUserName = user.VbecsUserId;
            LogonUser.LogonUserDivisionCode = divisionCode;

            Application.Run(openScreen(args));
            return 0;
        }
    }
}
