namespace renrelio.vbecs.Common
{
    /// <summary>
    /// The test panels instruments send results for, by the name in the message (OBR-4).
    /// </summary>
    public enum BloodTestPanelName
    {
        ABORh,
        ABS,
        DAT,
        AntigenTyping,
        XMANY,
        XMMF1ABO,
        T4LE6,
        BldUnitAbo1,
        BldUnitAntiD,
        Bld2ndAntibody
    }
}
