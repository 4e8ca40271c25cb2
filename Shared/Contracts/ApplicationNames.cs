namespace VBECS.Shared.Contracts
{
    /// <summary>
    /// Names of the applications whose settings are kept apart ("application.key").
    /// </summary>
    public static class ApplicationNames
    {
        public const string Hl7Service = "Hl7Service";
    }
}
