// Stand-in for Unity IAP (billing): IExtensionProvider; the stand-in store has no store-specific extensions.
namespace UnityEngine.Purchasing
{
    public interface IExtensionProvider
    {
    }
}
