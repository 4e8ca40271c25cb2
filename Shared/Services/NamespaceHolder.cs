namespace VBECS.Shared.Services
{
    // Holds the namespace that files import until the services they use are added here.
    internal static class NamespaceHolder { }
}
