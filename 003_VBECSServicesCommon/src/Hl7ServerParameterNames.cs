/*
 * Exposes HL7 service settings as static properties, each reading its key from the Hl7Service
 * section of the shared application settings reader.
 */
namespace VBECS.Services.Common
{
    public class Hl7ServerParameterNames
    {
        public static string VBECS_EmailAlertAddress
        {
            get
            {
                // Nothing is cached: each get goes through GlobalContext.Instance() again, so a
                // changed setting is seen on the next read.
                return Shared.AppServices.GlobalContext.Instance().AppSettingsReader
                             .GetValue<string>(Shared.Contracts.ApplicationNames.Hl7Service,
                                  "VBECS_EmailAlertAddress");
            }
        }
        public static int VBECS_AckTimeout
        {
            get
            {
                // GetValue converts the value to int; what happens on a missing or non-numeric
                // entry is up to that reader.
                return Shared.AppServices.GlobalContext.Instance().AppSettingsReader
                             .GetValue<int>(Shared.Contracts.ApplicationNames.Hl7Service,
                              "VBECS_AckTimeout");
            }
        }

        public static int VBECS_ReTransmitAttempts
        {
            get
            {
                return Shared.AppServices.GlobalContext.Instance().AppSettingsReader
                             .GetValue<int>(Shared.Contracts.ApplicationNames.Hl7Service,
                                  "VBECS_ReTransmitAttempts");
            }
        }

        public static int VBECS_EndPoint
        {
            get
            {
                return Shared.AppServices.GlobalContext.Instance().AppSettingsReader
                    .GetValue<int>(Shared.Contracts.ApplicationNames.Hl7Service,
                                   "VBECS_EndPoint");
            }
        }
    }
}
