/*
 * Plain data shapes for the JSON-RPC methods, most of them binding each property to a fixed
 * lower-camel JSON key through JsonProperty so the wire names stay the same if a C# property is
 * renamed. DiscountType and TerminalStatus are built and returned by service methods. GuestData
 * and Surcharge arrive as call parameters. Order, ProductInOrder, ProductAsItem, PrimaryComponent
 * and AssignedModifier nest into one order tree: an order holds its items, and each item holds a
 * product, a primary component and two modifier lists.
 */
namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs {
    using AustinHarris.JsonRpc;
    using Newtonsoft.Json;
    using Resto.Front.Api.Data.Security;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Has no parameterless constructor, so GetDiscountTypes builds one per filtered discount type
    /// through this two-argument constructor.
    /// </summary>
    public class DiscountType {
        public DiscountType(Guid id, string name) {
            Id = id;
            Name = name;
        }

        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class GuestData {
        /// <summary>
        /// The C# name Phone is bound to the JSON key phoneNo, so callers must send phoneNo;
        /// PayByRewards looks the client up by this value.
        /// </summary>
        [JsonProperty("phoneNo")]
        public string Phone { get; set; }

        [JsonProperty("sum")]
        public decimal Sum { get; set; }
    }

    public class Surcharge {
        /// <summary>
        /// Identifies the surcharge type; PayOrder hands the whole list on to Helpers.PayOrder
        /// without changing it.
        /// </summary>
        [JsonProperty("surchargesTypeId")]
        public Guid SurchargesTypeId { get; set; }

        [JsonProperty("sum")]
        public decimal Sum { get; set; }
    }

    /// <summary>
    /// Has no JsonProperty attributes, so unlike most types here its JSON keys are the property
    /// names as written, IsCafeSessionOpen and IsMain.
    /// </summary>
    public class TerminalStatus {
        public bool IsCafeSessionOpen { get; set; }
        public bool IsMain { get; set; }
    }
    #region [ OrderResponce ]
    #region [ Items ]
public class Items {}
    #endregion [ Items ]

    /// <summary>
    /// Wraps an order list under the single key orders.
    /// </summary>
    public class OrdersResponce {
        [JsonProperty("orders")]
        public List<Order> Orders { get; set; }
    }

    public class Order {
       /// <summary>
       /// With no parameterless constructor, Json.NET deserializing an Order goes through this
       /// constructor and matches each parameter name to a JSON key case-insensitively; the six
       /// names line up with id, waiter, resultSum, tables, openTime and items.
       /// </summary>
       public Order(Guid id, Waiter waiter, decimal resultSum, List<Table> tables, DateTime? openTime, List<ProductInOrder> items) {
            Id = id;
            Items = items;
            Waiter = waiter;
            ResultSum = resultSum;
            Tables = tables;
            OpenTime = openTime;
        }

        [JsonProperty("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Продукт, составляющий блюдо.
        /// </summary>
        [JsonProperty("items")]
        public List<ProductInOrder> Items { get; set; }

        /// <summary>
        /// Официант.
        /// </summary>
        [JsonProperty("waiter")]
        public Waiter Waiter { get; set; }

        /// <summary>
        /// Итоговая сумма позиции.
        /// </summary>
        [JsonProperty("resultSum")]
        public decimal ResultSum { get; set; }

        /// <summary>
        /// Столы.
        /// </summary>
        [JsonProperty("tables")]
        public List<Table> Tables {get; set;}

        /// <summary>
        /// Nullable, so under Json.NET defaults an order without an open time is written as
        /// openTime: null rather than omitted.
        /// </summary>
        [JsonProperty("openTime")]
        public DateTime? OpenTime { get; set; }
    }

    public class ProductInOrder {
        /// <summary>
        /// Stores the product, the primary component and both modifier lists as given; nothing is
        /// copied or checked for null.
        /// </summary>
        public ProductInOrder(ProductAsItem productAs, PrimaryComponent primaryComponent, List<AssignedModifier> assignedModifiers, List<CommonModifier> commonModifiers) {
            Product = productAs;
            PrimaryComponent = primaryComponent;
            AssignedModifiers = assignedModifiers;
            CommonModifiers = commonModifiers;
        }
        /// <summary>
        /// Продукт.
        /// </summary>
        [JsonProperty("product")]
        public ProductAsItem Product { get; set; }

        /// <summary>
        /// Основной продукт.
        /// </summary>
        [JsonProperty("primaryComponent")]
        public PrimaryComponent PrimaryComponent { get; set; }

        /// <summary>
        /// Прикрепленные к позиции модификаторы.
        /// </summary>
        [JsonProperty("assignedModifiers")]
        public List<AssignedModifier> AssignedModifiers { get; set; }

        /// <summary>
        /// Общие модификаторы.
        /// </summary>
        [JsonProperty("commonModifiers")]
        public List<CommonModifier> CommonModifiers { get; set; }
    }

    public class ProductAsItem {
        /// <summary>
        /// A minimal id-and-name reference to a product, reused by ProductInOrder, PrimaryComponent
        /// and AssignedModifier.
        /// </summary>
        public ProductAsItem(Guid id, string name) {
            Id = id;
            Name = name;
        }
        /// <summary>
        /// Идентификатор продукта.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Название продукта.
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    /// <summary>
    /// Unlike its sibling types it has only the implicit parameterless constructor, so it is filled
    /// through its setters.
    /// </summary>
    public class PrimaryComponent {
        /// <summary>
        /// Идентификатор.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Продукт.
        /// </summary>
        [JsonProperty("product")]
        public ProductAsItem Product { get; set; }

        /// <summary>
        /// Итоговое количество продукта.
        /// </summary>
        [JsonProperty("resultSum")]
        public decimal ResultSum { get; set; }

        /// <summary>
        /// Цена продукта.
        /// </summary>
        [JsonProperty("price")]
        public decimal Price { get; set; }
    }

    public class AssignedModifier {
        /// <summary>
        /// Sets all five values at once; Deleted travels as a plain flag next to the price and the
        /// result sum.
        /// </summary>
        public AssignedModifier(Guid id, ProductAsItem productAsItem, decimal resultSum, decimal price, bool deleted) {
            Id = id;
            Product = productAsItem;
            ResultSum = resultSum;
            Price = price;
            Deleted = deleted;
        }

        /// <summary>
        /// Идентификатор.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id { get; set; }

        /// <summary>
        /// Модификатор или модификатор твика цен.
        /// </summary>
        [JsonProperty("product")]
        public ProductAsItem Product { get; set; }

        /// <summary>
        /// Итоговое количество продукта (для блюдо-модификатора).
        /// </summary>
        [JsonProperty("resultSum")]
        public decimal ResultSum { get; set; }

        /// <summary>
        /// Цена.
        /// </summary>
        [JsonProperty("price")]
        public decimal Price { get; set; }

        /// <summary>
        /// Модификатор удалён.
        /// </summary>
        [JsonProperty("deleted")]
        public bool Deleted { get; set; }
    }
    #endregion [ OrderResponce ]
}
