// Stand-in for the POS terminal's plug-in SDK: edit sessions queue changes that SubmitChanges applies.
// IEditSession stands in Resto.Front.Api, the namespace that all of its users import.
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors.Stubs;
using System;

namespace Resto.Front.Api
{
    public interface IEditSession
    {
        IDeliveryOrderStub CreateDeliveryOrder(DateTime now, string phone, string address, DateTime? promisedTime, IOrderType orderType, IClient client, IUser user);
        IOrderGuestItemStub AddOrderGuest(string name, IOrderStub order);
        IOrderGuestItemStub AddOrderGuest(Guid? clientId, string name, IOrderStub order);
        void ChangeDeliveryComment(string comment, IDeliveryOrderStub order);
        IOrderProductItemStub AddOrderProductItem(decimal amount, IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course);
        INewOrderCompoundItemStub AddOrderCompoundItem(IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course);
        void AddOrderModifierItem(int amount, IProduct product, Guid? productGroupId, IOrderStub order, INewOrderCompoundItemStub compoundItem);
        void AddPaymentItem(decimal sum, string additionalData, IPaymentType paymentType, IOrder order);
        void DeletePaymentItem(IPaymentItem paymentItem, IOrder order);
        void ChangePaymentItemSum(decimal sum, decimal tipSum, decimal processedSum, IPaymentItem paymentItem, IOrder order);
        void AddFlexibleSumDiscount(decimal sum, IDiscountType discountType, IOrder order);
        void DeleteDiscount(IDiscountItem discount, IOrder order);
    }
}

namespace Resto.Front.Api.Editors.Stubs
{
    /// <summary>An order, or one that the edit session is yet to create.</summary>
    public interface IOrderStub
    {
    }

    public interface IDeliveryOrderStub : IOrderStub
    {
    }

    public interface IOrderGuestItemStub
    {
    }

    public interface IOrderProductItemStub
    {
    }

    public interface INewOrderCompoundItemStub
    {
    }
}
