using System;
using System.Collections.Generic;
using System.Threading;
using renrelio.vbecs.Common;
using renrelio.vbecs.DAL.HL7.OpenLibrary.Messages;
using renrelio.vbecs.DAL.HL7AL;
using renrelio.VBECS.Communication.Clients;
using renrelio.VBECS.Communication.Common;
using VBECS.Services.Common;
using VBECS.Shared.AppServices;

namespace vbecs.Examples
{
	/// <summary>
	/// The HL7 instrument interface: an InterfaceServer listening on VBECS_EndPoint. Each message a client sends
	/// (an ORU^R01 text ended by EOT) is parsed, its panel taken from the OBR test name, and its results handed to
	/// PendingResultsController; the client gets one reply: "Accepted", or "Refused:" and the validation errors.
	/// </summary>
	public class Hl7Example : InterfaceServer
	{
		private static readonly ILogger _logger = LogManager.Instance().LoggerLocator.GetLogger(typeof(Hl7Example));

		internal static int Run()
		{
			Hl7Example server = new Hl7Example();
			server.FatalErrorOccured += (sender, e) => _logger.Error(e.Exception);
			server.Start();
			Console.WriteLine("hl7: listening on {0}; press Enter (or end the process) to stop", GlobalContext.Instance().AppSettingsReader.GetValue<string>("VBECS_EndPoint"));
			if (Console.ReadLine() == null)
				Thread.Sleep(Timeout.Infinite);
			server.Stop();
			return 0;
		}

		/// <summary>
		/// The reply to one message's text.
		/// </summary>
		public static string Reply(string text)
		{
			try
			{
				HL7AIOruMessage message = new HL7AIOruMessage(text);
				if (!Enum.IsDefined(typeof(BloodTestPanelName), message.Obr.TestName))
					return string.Format("Refused:\nUnknown test panel (OBR-4): {0}.", message.Obr.TestName);
				BloodTestPanelName panel = (BloodTestPanelName)Enum.Parse(typeof(BloodTestPanelName), message.Obr.TestName);
				List<string> errors = PendingResultsController.ProcessTestResults(message, panel);
				return errors.Count == 0 ? "Accepted" : "Refused:\n" + string.Join("\n", errors);
			}
			catch (Exception ex)
			{
				_logger.Error("The message could not be processed.", ex);
				return "Refused:\n" + ex.Message;
			}
		}

		protected override ILogger get_logger()
		{
			return _logger;
		}

		protected override void client_message_received(object sender, MessageEventArgs e)
		{
			((IClient)sender).Send(new TextMessage(Reply(e.Message.GetText())));
		}
	}
}
