// Stand-in for Unity IAP (billing): ProductDefinition, a product's id.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        internal ProductDefinition(string id) { this.id = id; }

        public string id { get; }
    }
}
