/*
 * Extends the shared context contract with service properties and an attached server.
 */
namespace VBECS.Services.Common.AppServices
{
    public interface IGlobalContext : VBECS.Shared.AppServices.IGlobalContext
    {
        ServiceProperties ServiceProperties { get; }
        renrelio.vbecs.Common.IServer Server { get; }
    }
}
