// Stand-in POS terminal: the in-memory restaurant, loaded from restaurant.json, and its orders.
using Newtonsoft.Json;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors.Stubs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FrontHost
{
    public class Restaurant
    {
        public bool IsMainTerminal { get; set; }
        public string Culture { get; set; }
        public List<TerminalsGroup> TerminalGroups { get; set; } = new List<TerminalsGroup>();
        public List<Product> Products { get; set; } = new List<Product>();
        public List<PaymentType> PaymentTypes { get; set; } = new List<PaymentType>();
        public List<DiscountType> DiscountTypes { get; set; } = new List<DiscountType>();
        public List<DonationType> DonationTypes { get; set; } = new List<DonationType>();
        public List<User> Users { get; set; } = new List<User>();
        public List<Client> Clients { get; set; } = new List<Client>();
        public List<OrderType> OrderTypes { get; set; } = new List<OrderType>();

        [JsonIgnore]
        public List<Order> Orders { get; } = new List<Order>();

        public IEnumerable<Section> Sections => TerminalGroups.SelectMany(g => g.Sections);
        public IEnumerable<Table> Tables => Sections.SelectMany(s => s.Tables);
    }

    public class TerminalsGroup : ITerminalsGroup
    {
        public string Name { get; set; }
        public List<Section> Sections { get; set; } = new List<Section>();
    }

    public class Section : IRestaurantSection
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public List<Table> Tables { get; set; } = new List<Table>();
        IReadOnlyList<ITable> IRestaurantSection.Tables => Tables;
    }

    public class Table : ITable
    {
        public Guid Id { get; set; }
        public int Number { get; set; }
    }

    public class Category : IProductCategory
    {
        public string Name { get; set; }
    }

    public class ProductSize : IProductSize
    {
        public string Name { get; set; }
    }

    public class Scale : IProductScale
    {
        public ProductSize DefaultSize { get; set; }
        IProductSize IProductScale.DefaultSize => DefaultSize;
    }

    public class Product : IProduct
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public ProductType Type { get; set; }
        public string MeasuringUnitName { get; set; }
        public decimal Price { get; set; }
        public Category Category { get; set; }
        IProductCategory IProduct.Category => Category;
        public decimal FoodValueCaloricity { get; set; }
        public decimal FoodValueCarbohydrate { get; set; }
        public decimal FoodValueProtein { get; set; }
        public decimal FoodValueFat { get; set; }
        public string Description { get; set; }
        public string DescriptionForeign { get; set; }
        public string ForeignName { get; set; }
        public Scale Scale { get; set; }
        IProductScale IProduct.Scale => Scale;
    }

    public class PaymentType : IPaymentType
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public PaymentTypeKind Kind { get; set; }
    }

    public class DiscountType : IDiscountType
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public bool DiscountByFlexibleSum { get; set; }
    }

    public class DonationType : IDonationType
    {
        public string Name { get; set; }
        public List<PaymentType> PaymentTypes { get; set; } = new List<PaymentType>();
        IReadOnlyList<IPaymentType> IDonationType.PaymentTypes => PaymentTypes;
    }

    public class User : IUser
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    public class Client : IClient
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
    }

    public class OrderType : IOrderType
    {
        public string Name { get; set; }
        public OrderServiceTypes OrderServiceType { get; set; }
    }

    public class Credentials : ICredentials
    {
    }

    public class Guest : IOrderGuestItem
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
        public Guid? ClientId { get; set; }
    }

    /// <summary>An order line; modifiers hang on the compound item that carries them.</summary>
    public class OrderItem : IOrderProductItemStub, INewOrderCompoundItemStub
    {
        public Guid ProductId { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
        public decimal Price { get; set; }
        public Guid? GuestId { get; set; }
        public List<OrderItem> Modifiers { get; } = new List<OrderItem>();
        public decimal Sum => Price * Amount + Modifiers.Sum(m => m.Sum);
    }

    public class PaymentItem : IPaymentItem
    {
        public Guid Id { get; set; }
        public PaymentType Type { get; set; }
        IPaymentType IPaymentItem.Type => Type;
        public decimal Sum { get; set; }
        public bool IsPrepay { get; set; }
    }

    public class DiscountItem : IDiscountItem
    {
        public DiscountType DiscountType { get; set; }
        IDiscountType IDiscountItem.DiscountType => DiscountType;
        public decimal Sum { get; set; }
    }

    public class Donation
    {
        public string DonationType { get; set; }
        public PaymentType PaymentType { get; set; }
        public decimal Sum { get; set; }
    }

    /// <summary>An order on tables or, with IsDelivery, a delivery to a phone.</summary>
    public class Order : IDeliveryOrder
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public int Number { get; set; }
        public OrderStatus Status { get; set; }
        public DateTime OpenTime { get; set; } = DateTime.Now;
        public bool IsBanquetOrder { get; set; }
        public bool IsDelivery { get; set; }
        public string Phone { get; set; }
        public string Comment { get; set; }
        public Guid? ClientId { get; set; }
        public OrderType OrderType { get; set; }
        IOrderType IOrder.OrderType => OrderType;
        public List<Table> Tables { get; set; } = new List<Table>();
        IReadOnlyList<ITable> IOrder.Tables => Tables;
        public List<Guest> Guests { get; } = new List<Guest>();
        IReadOnlyList<IOrderGuestItem> IOrder.Guests => Guests;
        public List<OrderItem> Items { get; } = new List<OrderItem>();
        public List<PaymentItem> Payments { get; } = new List<PaymentItem>();
        IReadOnlyList<IPaymentItem> IOrder.Payments => Payments;
        public List<DiscountItem> Discounts { get; } = new List<DiscountItem>();
        IReadOnlyList<IDiscountItem> IOrder.Discounts => Discounts;
        public List<Donation> Donations { get; } = new List<Donation>();
        public decimal FullSum => Items.Sum(i => i.Sum);
        public decimal ResultSum => FullSum - Discounts.Sum(d => d.Sum);
    }
}
