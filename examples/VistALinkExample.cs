/*
 * Logs on to the VistA listener from the VistALink_EndPoint setting with two brokers in turn, each
 * in its own using block. The first validates by DUZ and the second by access/verify codes from
 * the command line. Both follow the same sequence: subscribe to connection changes, then Connect
 * with a failure callback, where false ends Run with exit code 1. Each then prints the user info,
 * runs one RPC, closes, and prints IsConnected. CommandLineBroker supplies its codes by overriding
 * get_access_verify_codes, which the broker calls during logon.
 */
using System;
using renrelio.vbecs.DAL.VistALink.Client;
using renrelio.vbecs.DAL.VistALink.OpenLibrary;
using VBECS.Shared.AppServices;
using VBECS.Shared.Contracts;

namespace vbecs.Examples
{
    /// <summary>
    /// Logs on to the VistA listener of the VistALink_EndPoint setting (the stand-in on this
    /// machine) twice: by DUZ (the local user of the settings) and by access/verify codes from the
    /// command line; prints the user info and an RPC's result each time, then closes.
    /// </summary>
    internal static class VistALinkExample
    {
        /// <summary>
        /// Answers the credentials prompt once with the command line's codes; asked again (the codes
        /// were wrong) it cancels.
        /// </summary>
        private sealed class CommandLineBroker : RpcBrokerAccessVerify
        {
            /// <summary>
            /// Not readonly because it is cleared after the first use; null means the codes have
            /// already been given.
            /// </summary>
            private string _accessCode;
            private readonly string _verifyCode;

            public CommandLineBroker(string accessCode, string verifyCode)
            {
                _accessCode = accessCode;
                _verifyCode = verifyCode;
            }

            protected override AccessVerifyContainer get_access_verify_codes(RemoteServerSetupAndIntroInfo remoteServerInfo, IVbecsEndPoint endPoint)
            {
                Console.WriteLine("access/verify: {0} says \"{1}\"", remoteServerInfo.ServerName, remoteServerInfo.IntroText);
                // Any call after the first returns null.
                if (_accessCode == null) return null;
                var codes = new AccessVerifyContainer { AccessCode = _accessCode, VerifyCode = _verifyCode };
                // Clearing the code means a repeated prompt gets null rather than the same codes
                // again.
                _accessCode = null;
                return codes;
            }

            protected override void notify_user(string message)
            {
                Console.WriteLine("access/verify: server says \"{0}\"", message);
            }
        }

        internal static int Run(string[] args)
        {
            // args[0] is the "vistalink" verb; args[1] is the access code and args[2] the verify
            // code.
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: vbecs.Examples vistalink <access code> <verify code>");
                return 2;
            }
            IVbecsEndPoint endPoint = GlobalContext.Instance().AppSettingsReader.GetValue<IVbecsEndPoint>("VistALink_EndPoint");
            VbecsUser localUser = GlobalContext.Instance().CurrentVbecsUser;
            Console.WriteLine("VistA listener {0}:{1}; local user {2} (DUZ {3}, division {4})",
                              endPoint.Address, endPoint.PortNumber, localUser.UserVistAName, localUser.UserDuz, localUser.CurrentDivisionCode);

            // The using block disposes the broker on the early return as well.
            using (var duzBroker = new RpcBrokerDUZValidate())
            {
                duzBroker.ConnectionStateChanged += up => Console.WriteLine("DUZ: connection {0}", up ? "up" : "down");
                // A false result returns 1 at once, so the access/verify logon is then not
                // attempted.
                if (!duzBroker.Connect(endPoint, ex => Console.WriteLine("DUZ: logon failed: {0}", ex.Message)))
                    return 1;
                print_user("DUZ", duzBroker.UserInfo);
                Console.WriteLine("DUZ: VBECS USER INFO -> {0}", duzBroker.ExecuteRpc("VBECS USER INFO"));
                // Closed inside the using block so that IsConnected can be printed before
                // disposal.
                duzBroker.Close();
                Console.WriteLine("DUZ: closed, connected = {0}", duzBroker.IsConnected);
            }

            using (var avBroker = new CommandLineBroker(args[1], args[2]))
            {
                avBroker.ConnectionStateChanged += up => Console.WriteLine("access/verify: connection {0}", up ? "up" : "down");
                if (!avBroker.Connect(endPoint, ex => Console.WriteLine("access/verify: logon failed: {0}", ex.Message)))
                    return 1;
                print_user("access/verify", avBroker.UserInfo);
                // Parameters are added through a callback, at positions 1 and 2; positions start
                // at 1 and each can be used once.
                string result = avBroker.ExecuteRpc("VBECS ECHO", parameters =>
                {
                    parameters.Add(1, "W123426012345");
                    parameters.Add(2, "O POS");
                });
                Console.WriteLine("access/verify: VBECS ECHO(\"W123426012345\", \"O POS\") -> {0}", result);
                avBroker.Close();
                Console.WriteLine("access/verify: closed, connected = {0}", avBroker.IsConnected);
            }
            return 0;
        }

        /// <summary>
        /// Prints the DUZ and the five name parts separated by spaces, whatever their values.
        /// </summary>
        private static void print_user(string broker, VistAUserInfo user)
        {
            Console.WriteLine("{0}: logged on as DUZ {1}: {2} {3} {4} {5} {6}", broker, user.Duz,
                              user.NamePrefix, user.FirstName, user.MiddleName, user.LastName, user.NameSuffix);
        }
    }
}
