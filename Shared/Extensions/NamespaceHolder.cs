namespace VBECS.Shared.Extensions
{
    // Holds the namespace that files import until the extension methods they use are added here.
    internal static class NamespaceHolder { }
}
