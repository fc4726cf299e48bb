/*
 * Order line for a reserve: type, amount and product id, with the property names used as JSON
 * names.
 */
namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    public class ItemInOrder
    {
        public string type { get; set; }

        public decimal amount { get; set; }

        public string productId { get; set; }
    }
}
