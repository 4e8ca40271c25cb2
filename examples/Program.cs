/*
 * Picks one example from the first command-line argument and returns that example's exit code from
 * Main. Examples that read more arguments get the whole array. A missing or unknown name prints
 * the usage and returns 2.
 */
using System;

namespace vbecs.Examples
{
    /// <summary>
    /// One short example per library; the first argument names it.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // With no arguments the empty string matches no case and falls to the usage branch.
            switch (args.Length > 0 ? args[0] : string.Empty)
            {
                case "lock":
                    return LockExample.Run();
                case "timing":
                    return TimingExample.Run();
                case "crossmatchgrid":
                    return CrossmatchGridExample.Run();
                case "modify":
                    return ModifyExample.Run(args);
                case "vistalink":
                    return VistALinkExample.Run(args);
                case "hl7":
                    return Hl7Example.Run();
                default:
                    Console.Error.WriteLine("usage: vbecs.Examples lock|timing|vistalink|hl7|crossmatchgrid|modify");
                    return 2;
            }
        }
    }
}
