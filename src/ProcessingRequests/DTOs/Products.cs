/*
 * Product data whose lowercase property names are used directly as JSON names. Price is held as a
 * string, while the caloricity, carbohydrate, protein and fat values are decimals. Name and
 * description each come in a main and a foreign form.
 */
namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    public class Products
    {
        public string guid { get; set; }

        public string type { get; set; }

        public string measuringUnitName { get; set; }

        public string price { get; set; }

        public string name { get; set; }

        public string category { get; set; }

        public decimal foodValueCaloricity { get; set; }

        public decimal foodValueCarbohydrate { get; set; }

        public decimal foodValueProtein { get; set; }

        public decimal foodValueFat { get; set; }

        public string descriptionForeign { get; set; }

        public string foreignName { get; set; }

        public string description { get; set; }


    }
}
