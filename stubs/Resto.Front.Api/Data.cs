// Stand-in for the POS terminal's plug-in SDK: the data the terminal shows its plug-ins.
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Editors.Stubs;
using System;
using System.Collections.Generic;

namespace Resto.Front.Api.Data.Orders
{
    /// <summary>Open states come before Closed, as the plug-in compares them.</summary>
    public enum OrderStatus
    {
        New,
        Bill,
        Closed,
        Deleted
    }

    public enum OrderItemCourse
    {
        NoCourse
    }

    public interface IOrder : IOrderStub
    {
        Guid Id { get; }
        int Number { get; }
        OrderStatus Status { get; }
        DateTime OpenTime { get; }
        bool IsBanquetOrder { get; }
        IOrderType OrderType { get; }
        IReadOnlyList<ITable> Tables { get; }
        IReadOnlyList<IOrderGuestItem> Guests { get; }
        IReadOnlyList<IPaymentItem> Payments { get; }
        IReadOnlyList<IDiscountItem> Discounts { get; }
        decimal FullSum { get; }
        decimal ResultSum { get; }
    }

    public interface IDeliveryOrder : IOrder, IDeliveryOrderStub
    {
        string Phone { get; }
    }

    public interface IOrderGuestItem : IOrderGuestItemStub
    {
    }

    public interface IPaymentItem
    {
        Guid Id { get; }
        IPaymentType Type { get; }
        decimal Sum { get; }
        bool IsPrepay { get; }
    }

    public interface IDiscountType
    {
        Guid Id { get; }
        string Name { get; }
        bool IsActive { get; }
        bool DiscountByFlexibleSum { get; }
    }

    public interface IDiscountItem
    {
        IDiscountType DiscountType { get; }
    }

    public interface IDonationType
    {
        IReadOnlyList<IPaymentType> PaymentTypes { get; }
    }

    public interface IOrderType
    {
        OrderServiceTypes OrderServiceType { get; }
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public enum OrderServiceTypes
    {
        Common,
        DeliveryByCourier,
        DeliveryToCustomer
    }

    public interface ITerminalsGroup
    {
    }

    public interface IPointOfSale
    {
    }
}

namespace Resto.Front.Api.Data.Organization.Sections
{
    public interface IRestaurantSection
    {
        Guid Id { get; }
        string Name { get; }
        IReadOnlyList<ITable> Tables { get; }
    }

    public interface ITable
    {
        Guid Id { get; }
        int Number { get; }
    }
}

namespace Resto.Front.Api.Data.Payments
{
    public enum PaymentTypeKind
    {
        Cash,
        Card,
        External
    }

    public interface IPaymentType
    {
        Guid Id { get; }
        string Name { get; }
        PaymentTypeKind Kind { get; }
    }
}

namespace Resto.Front.Api.Data.Assortment
{
    public enum ProductType
    {
        Dish,
        Goods,
        Modifier
    }

    public interface IProduct
    {
        Guid Id { get; }
        string Name { get; }
        ProductType Type { get; }
        string MeasuringUnitName { get; }
        decimal Price { get; }
        IProductCategory Category { get; }
        decimal FoodValueCaloricity { get; }
        decimal FoodValueCarbohydrate { get; }
        decimal FoodValueProtein { get; }
        decimal FoodValueFat { get; }
        string Description { get; }
        string DescriptionForeign { get; }
        string ForeignName { get; }
        IProductScale Scale { get; }
    }

    public interface IProductCategory
    {
        string Name { get; }
    }

    public interface IProductScale
    {
        IProductSize DefaultSize { get; }
    }

    public interface IProductSize
    {
    }
}
