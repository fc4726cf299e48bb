/*
 * Turns an incoming delivery request into a delivery order, or adds its lines to an existing one.
 * CreateOrUpdateOrder opens one edit session, picks or creates the order and its guest, then
 * passes each dish and each loose modifier to the CreateOrderItem overloads. A dish with assigned
 * modifiers goes through FillOrderItemModifiers and FillOrderItemModifier as one compound item.
 * All edits collect in that session and are committed together by SubmitChanges, under credentials
 * taken once in the static constructor.
 */
using LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory.DTOs;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors.Stubs;
using Resto.Front.Api.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace LormeDor.Plugins.Front.Dravaren
{
    public static class OrderCreater
    {
        /// <summary>
        /// Shared by every call: obtained by PIN once when the class is first used, and used for
        /// the client lookup and the final submit.
        /// </summary>
        private static ICredentials _credentials;
        /// <summary>
        /// Runs once before first use; if authentication throws here, the type fails to initialize
        /// and every later call into the class fails as well.
        /// </summary>
        static OrderCreater()
        {
            _credentials = PluginContext.Operations.AuthenticateByPin("PIN_PLACEHOLDER");
        }
        /// <summary>
        /// order is null for a new order; when given, its first guest receives the new lines. Any
        /// failure is logged and rethrown, and no edit reaches the system unless the SubmitChanges
        /// at the end runs.
        /// </summary>
        public static void CreateOrUpdateOrder(IntermediateData orderRequest, IDeliveryOrder order)
        {
            IEditSession session = PluginContext.Operations.CreateEditSession();
            try
            {
                // Only both lists being null is rejected; empty lists pass, and a new order is
                // then submitted with no lines.
                if (orderRequest.Items == null && orderRequest.Modifiers == null)
                {
                    PluginContext.Log.Error($"Empty order.");
                    throw new Exception("Empty order.");
                }
                PluginContext.Log.Info("Creating order");

                ITable table = PluginContext.Operations.GetTables().FirstOrDefault();
                // Takes the first order type with delivery-to-customer service; if none exists,
                // null is passed on as the order type.
                IOrderType orderType = PluginContext.Operations.GetOrderTypes().FirstOrDefault(w => w.OrderServiceType == OrderServiceTypes.DeliveryToCustomer);

                IDeliveryOrderStub orderStub;
                // Looked up on every call, even when an existing order is passed; a null result
                // selects the branch that names the guest from the request.
                IClient contact_current = PluginContext.Operations.TryGetClientByPhone(_credentials, orderRequest.DeliveryCustomerPhone);
                IOrderGuestItemStub orderGuestStub;
                if (order != null)
                {
                    // An existing delivery order is edited in place, and its first guest (null if
                    // it has none) gets the new lines.
                    orderStub = order;
                    orderGuestStub = order.Guests.FirstOrDefault();
                }
                else if (contact_current != null)
                {
                    // Known client: the order is bound to that client and promised three hours
                    // from now, with the address left null.
                    orderStub = session.CreateDeliveryOrder(now: DateTime.Now, phone: orderRequest.DeliveryCustomerPhone, address: null, promisedTime: DateTime.Now.AddHours(3), orderType: orderType, client: contact_current, user: null);
                    orderGuestStub = session.AddOrderGuest(contact_current.Id, null, orderStub);
                }
                else
                {
                    orderStub = session.CreateDeliveryOrder(now: DateTime.Now, phone: orderRequest.DeliveryCustomerPhone, address: null, promisedTime: DateTime.Now.AddHours(3), orderType: orderType, client: null, user: null);
                    // Unknown caller: the guest is named from the request, and the delivery
                    // address is kept only as the order comment.
                    orderGuestStub = session.AddOrderGuest(orderRequest.DeliveryCustomerName, orderStub);
                    session.ChangeDeliveryComment(orderRequest.DeliveryAdress, orderStub);
                }

                // Dishes are added before the loose modifiers, each as its own line on the same
                // guest.
                if (orderRequest.Items != null)
                    foreach (var productRequest in orderRequest.Items)
                    {
                        CreateOrderItem(productRequest, session, orderStub, orderGuestStub);
                    }
                if (orderRequest.Modifiers != null)
                    foreach (var productRequest in orderRequest.Modifiers)
                    {
                        CreateOrderItem(productRequest, session, orderStub, orderGuestStub);
                    }

                // Commits every change made in the session in one call; products skipped earlier
                // for an unknown id do not stop the rest from being submitted.
                PluginContext.Operations.SubmitChanges(_credentials, session);
            }
            catch (Exception eh)
            {
                PluginContext.Log.Error($"Error creating order" + eh.Message);
                throw eh;
            }
        }
        /// <summary>
        /// Resolves the dish by id; an unknown id is logged and skipped rather than failing the
        /// whole order. Products with a scale get its default size, and others get none.
        /// </summary>
        private static void CreateOrderItem(Item item, IEditSession session, IOrderStub orderStub,
            IOrderGuestItemStub guestStub)
        {
            IProduct productStub = PluginContext.Operations.TryGetProductById(item.DishId);
            if (productStub == null)
            {
                PluginContext.Log.Error($"Product with ID {item.DishId} not found.");
                return;
            }
            PluginContext.Log.Info($"Adding {productStub.Name} of count {item.DishAmountInt}");
            IProductSize productSize = null;
            if (productStub.Scale != null)
            {
                productSize = productStub.Scale.DefaultSize;
            }

            // A dish with modifiers is added once, as a compound item that carries them.
            if (item.AssignedModifier != null)
            {
                INewOrderCompoundItemStub productCompoundStub = session.AddOrderCompoundItem(productStub, orderStub, guestStub, productSize, OrderItemCourse.NoCourse);
                // The product-item argument is passed as null, so the modifiers attach only to the
                // compound item.
                FillOrderItemModifiers(item.AssignedModifier, session, orderStub, null, productCompoundStub);
            }
            else
            {
                session.AddOrderProductItem(item.DishAmountInt, productStub, orderStub, guestStub, productSize, OrderItemCourse.NoCourse);
            }
        }
        /// <summary>
        /// Loose modifiers from the request become ordinary product lines with their own amount,
        /// not modifiers of a dish.
        /// </summary>
        private static void CreateOrderItem(Modifier modifier, IEditSession session, IOrderStub orderStub,
            IOrderGuestItemStub guestStub)
        {
            IProduct productStub = PluginContext.Operations.TryGetProductById(modifier.ModifierId);
            if (productStub == null)
            {
                PluginContext.Log.Error($"Modifier with ID {modifier.ModifierId} not found.");
                return;
            }
            IProductSize productSize = null;
            if (productStub.Scale != null)
            {
                productSize = productStub.Scale.DefaultSize;
            }
            PluginContext.Log.Info($"Adding {productStub.Name} of count {modifier.ModifierAmountInt}");
            session.AddOrderProductItem(modifier.ModifierAmountInt, productStub, orderStub, guestStub, productSize, OrderItemCourse.NoCourse);
        }
        /// <summary>
        /// Modifiers whose id resolves to no product are dropped here without a log entry, so the
        /// error log in FillOrderItemModifier is not reached from this path.
        /// </summary>
        private static void FillOrderItemModifiers(List<Modifier> modifiers, IEditSession session, IOrderStub orderStub,
            IOrderProductItemStub productStub, INewOrderCompoundItemStub productCompoundStub)
        {
            foreach (var modifier in modifiers)
            {
                if (PluginContext.Operations.TryGetProductById(modifier.ModifierId) != null)
                {
                    FillOrderItemModifier(modifier, session, orderStub, productCompoundStub);
                }
            }
        }
        private static void FillOrderItemModifier(Modifier modifier, IEditSession session, IOrderStub orderStub,
           INewOrderCompoundItemStub productStub)
        {
            IProduct productDto = PluginContext.Operations.TryGetProductById(modifier.ModifierId);
            if (productDto != null)
            {
                session.AddOrderModifierItem(Convert.ToInt32(modifier.ModifierAmountInt), productDto, null, orderStub, productStub);
                return;
            }
            PluginContext.Log.Error($"Modifier with ID {modifier.ModifierId} not found.");
        }
    }

}
