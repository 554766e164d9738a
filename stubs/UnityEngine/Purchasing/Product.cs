// Stand-in for Unity IAP (billing): Product, a product of the store and the receipt of its last paid purchase.
namespace UnityEngine.Purchasing
{
    public class Product
    {
        internal Product(ProductDefinition definition) { this.definition = definition; }

        public ProductDefinition definition { get; }
        public string receipt { get; internal set; }
    }
}
