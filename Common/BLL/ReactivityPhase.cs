namespace renrelio.vbecs.BLL
{
    /// <summary>
    /// Test phase of a crossmatch row; stored and shown in the grid as its integer value.
    /// </summary>
    public enum ReactivityPhase
    {
        Immediate = 1,
        InvitroAntiglobulin = 2,
        CrossMatch = 3
    }
}
