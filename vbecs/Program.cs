using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using renrelio.vbecs.BOL;
using renrelio.vbecs.Common;
using renrelio.vbecs.Common.StrRes;
using renrelio.vbecs.GUI;
using VBECS.Shared.AppServices;
using VBECS.Shared.Services;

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
            { "trw", args => new FrmTransfusionReactionWorkup(new OrderedTest(new Guid(args[1]))) },
            { "unithistory", OpenUnitHistoryReport },
            { "automatedtesting", args => WPF.PresentationLayer.UC115.AutomatedTestingScreens.OpenPatientSelection() },
            { "automatedtestingunits", args => WPF.PresentationLayer.UC115.AutomatedTestingScreens.OpenBloodUnitReview() },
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
            ILogger logger = LogManager.Instance().LoggerLocator.GetLogger(typeof(Program));
            // The operating-system user logs on to the division of the settings, if that division knows them.
            string divisionCode = GlobalContext.Instance().AppSettingsReader.GetValue<string>("CurrentDivisionCode");
            renrelio.vbecs.BOL.VbecsUser user = renrelio.vbecs.BOL.VbecsUser.GetVbecsUser(Environment.UserName, divisionCode);
            if (user == null)
            {
                logger.Warn(string.Format("{0} is not a user of division {1}", Environment.UserName, divisionCode));
                GuiMessenger.ShowMessageBox(SysErrMsg.Common.UnknownVbecsUser(Environment.UserName, divisionCode));
                return 1;
            }
            LogonUser.LogonUserName = user.VbecsUserId;
            LogonUser.LogonUserDivisionCode = divisionCode;
            GlobalContext.Instance().CurrentVbecsUser.UserVistAName = user.UserName;
            GlobalContext.Instance().CurrentVbecsUser.UserDuz = user.UserDuz;
            GlobalContext.Instance().CurrentVbecsUser.CurrentDivisionCode = divisionCode;
            logger.Info(string.Format("{0} logged on to division {1}; opening {2}", user.VbecsUserId, divisionCode, string.Join(" ", args)));
            VistaLinkConnectionContext.Instance().VistaLinkBroker = new RpcBrokerInteractive();

            Application.Run(openScreen(args));
            return 0;
        }

        /// <summary>
        /// unithistory &lt;unit id&gt; [sections…]: the unit's history report with the sections named (IncomingShipment,
        /// Status, Exception…, as in BloodUnitReport's Include flags), or all of them when none is named.
        /// </summary>
        private static Form OpenUnitHistoryReport(string[] args)
        {
            BloodUnitReport report = new BloodUnitReport(args[1]);
            foreach (PropertyInfo include in typeof(BloodUnitReport).GetProperties().Where(p => p.Name.StartsWith("Include")))
                include.SetValue(report, args.Length == 2 || args.Skip(2).Any(section => include.Name == "Include" + section + "Report"));
            return new FrmUnitDataReport(report);
        }
    }
}
