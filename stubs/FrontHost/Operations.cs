// Stand-in POS terminal: the operations the plug-in calls, over the in-memory restaurant.
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Print;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors.Stubs;
using Resto.Front.Api.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FrontHost
{
    public class Operations : IOperationService
    {
        private readonly Restaurant _data;
        private readonly Notifications _notifications;
        private readonly TextWriter _out;
        private readonly object _lock = new object();

        public Operations(Restaurant data, Notifications notifications, TextWriter output, ViewManager viewManager)
        {
            _data = data;
            _notifications = notifications;
            _out = output;
            ViewManager = viewManager;
        }

        public ViewManager ViewManager { get; }
        public ReceiptPrinter Printer { get; } = new ReceiptPrinter();
        public List<MenuButton> MenuButtons { get; } = new List<MenuButton>();
        public List<IPaymentProcessor> PaymentSystems { get; } = new List<IPaymentProcessor>();
        public bool CafeSessionOpen { get; set; } = true;

        public ITerminalSettings GetHostTerminalSettings() => new TerminalSettings
        {
            Culture = CultureInfo.GetCultureInfo(_data.Culture ?? "en-US"),
            IsMainTerminal = _data.IsMainTerminal
        };

        public IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor)
        {
            PaymentSystems.Add(paymentProcessor);
            _out.WriteLine($"[HOST] payment system registered: {paymentProcessor.PaymentSystemKey} ({paymentProcessor.PaymentSystemName})");
            return new Unsubscriber(() => PaymentSystems.Remove(paymentProcessor));
        }

        public IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager, IReceiptPrinter)> callback)
        {
            var button = new MenuButton { Caption = caption, Callback = callback };
            MenuButtons.Add(button);
            return new Unsubscriber(() => MenuButtons.Remove(button));
        }

        public void AddNotificationMessage(string message, string source, TimeSpan? duration = null) => _out.WriteLine($"[NOTIFICATION] {source}: {message}");
        public void AddWarningMessage(string message, string source, TimeSpan? duration = null) => _out.WriteLine($"[WARNING] {source}: {message}");
        public void AddErrorMessage(string message, string source, TimeSpan? duration = null) => _out.WriteLine($"[ERROR MESSAGE] {source}: {message}");

        /// <summary>Any pin is taken.</summary>
        public ICredentials AuthenticateByPin(string pin) => new Credentials();
        public IEnumerable<IUser> GetUsers() => _data.Users;
        public bool IsAllCafeSessionsClosed() => !CafeSessionOpen;

        public IEnumerable<ITerminalsGroup> GetTerminalsGroups() => _data.TerminalGroups;
        public IEnumerable<IRestaurantSection> GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup) => ((TerminalsGroup)terminalsGroup).Sections;
        public IEnumerable<ITable> GetTables() => _data.Tables;
        public IEnumerable<IProduct> GetAllProducts() => _data.Products;
        public IProduct GetProductById(Guid id) => TryGetProductById(id) ?? throw new InvalidOperationException($"Product {id} not found");
        public IProduct TryGetProductById(Guid id) => _data.Products.FirstOrDefault(p => p.Id == id);
        public IEnumerable<IPaymentType> GetPaymentTypes() => _data.PaymentTypes;
        public IPaymentType TryGetPaymentTypeById(Guid id) => _data.PaymentTypes.FirstOrDefault(p => p.Id == id);
        public IEnumerable<IDiscountType> GetDiscountTypes() => _data.DiscountTypes;
        public IDiscountType TryGetDiscountTypeById(Guid id) => _data.DiscountTypes.FirstOrDefault(d => d.Id == id);
        /// <summary>
        /// The order is ignored here, so every donation type comes back. The real service gives
        /// only the types compatible with the order.
        /// </summary>
        public IEnumerable<IDonationType> GetDonationTypesCompatibleWith(IOrder order) => _data.DonationTypes;
        public IEnumerable<IOrderType> GetOrderTypes() => _data.OrderTypes;

        public IClient TryGetClientByPhone(ICredentials credentials, string phone) =>
            _data.Clients.FirstOrDefault(c => c.Phone == phone);

        public IEnumerable<IOrder> GetOrders(bool includeDeleted = false, bool includePreviousSessions = false)
        {
            lock (_lock)
                return _data.Orders.Where(o => includeDeleted || o.Status != OrderStatus.Deleted).ToList();
        }

        public IOrder GetOrderById(Guid id) => TryGetOrderById(id) ?? throw new InvalidOperationException($"Order {id} not found");

        public IOrder TryGetOrderById(Guid id)
        {
            lock (_lock)
                return _data.Orders.FirstOrDefault(o => o.Id == id);
        }

        /// <summary>
        /// The credentials are ignored here, and only the order status decides. The real service
        /// also checks the user's rights.
        /// </summary>
        public bool CheckCanEditOrder(ICredentials credentials, IOrder order) => order.Status < OrderStatus.Closed;

        public IEditSession CreateEditSession() => new EditSession(_data);

        public void SubmitChanges(ICredentials credentials, IEditSession session)
        {
            List<Order> changed;
            lock (_lock)
                changed = ((EditSession)session).Apply();
            changed.ForEach(Changed);
        }

        public void AddClientToOrder(ICredentials credentials, IOrder order, IClient client)
        {
            var own = Own(order);
            own.ClientId = client.Id;
            own.Guests.Add(new Guest { Id = Guid.NewGuid(), Name = ((Client)client).Name, ClientId = client.Id });
            Changed(own);
        }

        public void AddDonation(ICredentials credentials, IOrder order, IDonationType donationType, IPaymentType paymentType, string comment, bool isProcessed, decimal sum)
        {
            var own = Own(order);
            own.Donations.Add(new Donation { DonationType = ((DonationType)donationType).Name, PaymentType = (PaymentType)paymentType, Sum = sum });
            Changed(own);
        }

        public void CancelBill(ICredentials credentials, IOrder order)
        {
            var own = Own(order);
            if (own.Status != OrderStatus.Bill)
                throw new InvalidOperationException($"Order {own.Number} has no bill");
            own.Status = OrderStatus.New;
            Changed(own);
        }

        /// <summary>
        /// Closes an order whose payments cover its total: BeforeDoCheque first, then the receipt
        /// with the plug-ins' blocks.
        /// </summary>
        public void PayOrder(ICredentials credentials, IOrder order, IPointOfSale pointOfSale)
        {
            var own = Own(order);
            if (own.Status >= OrderStatus.Closed)
                throw new InvalidOperationException($"Order {own.Number} is already {own.Status}");
            var paid = own.Payments.Sum(p => p.Sum);
            if (paid < own.ResultSum)
                throw new InvalidOperationException($"Order {own.Number}: payments {paid} do not cover {own.ResultSum}");
            _notifications.BeforeDoCheque.OnNext((own, this, ViewManager));
            own.Status = OrderStatus.Closed;
            var doc = Document(own, "RECEIPT");
            foreach (var cheque in _notifications.CashChequePrinting.Raise(own.Id).Where(c => c?.AfterCheque != null))
                doc.Add(cheque.AfterCheque);
            PrintDocument(doc);
            Changed(own);
        }

        /// <summary>Puts the order into Bill status and prints the bill with the plug-ins' blocks.</summary>
        public void PrintBillCheque(ICredentials credentials, IOrder order, PrinterSelectionMode printerSelectionMode)
        {
            var own = Own(order);
            if (own.Status >= OrderStatus.Closed)
                throw new InvalidOperationException($"Order {own.Number} is {own.Status}");
            own.Status = OrderStatus.Bill;
            var doc = Document(own, "BILL");
            foreach (var cheque in _notifications.BillChequePrinting.Raise(own.Id).Where(c => c?.AfterFooter != null))
                doc.Add(cheque.AfterFooter);
            PrintDocument(doc);
            Changed(own);
        }

        public IPrinterRef TryGetReceiptChequePrinter() => Printer;

        public void Print(IPrinterRef printer, XElement document) => PrintDocument(document);

        public List<XElement> Printed { get; } = new List<XElement>();

        private void PrintDocument(XElement document)
        {
            Printed.Add(document);
            _out.WriteLine("[PRINT]");
            _out.WriteLine(document.ToString());
        }

        private static XElement Document(Order order, string title)
        {
            var doc = new XElement("doc", new XElement("center", $"{title} #{order.Number}"));
            foreach (var item in order.Items)
                doc.Add(new XElement("pair", new XAttribute("left", $"{item.Name} x{item.Amount}"), new XAttribute("right", item.Sum)));
            foreach (var discount in order.Discounts)
                doc.Add(new XElement("pair", new XAttribute("left", discount.DiscountType.Name), new XAttribute("right", -discount.Sum)));
            doc.Add(new XElement("pair", new XAttribute("left", "Total"), new XAttribute("right", order.ResultSum)));
            return doc;
        }

        internal Order Own(IOrder order) => (Order)GetOrderById(order.Id);

        /// <summary>Raises OrderChanged, or DeliveryOrderChanged for a delivery.</summary>
        internal void Changed(Order order)
        {
            if (order.IsDelivery)
                _notifications.DeliveryOrderChanged.OnNext(new EntityChangedEventArgs<IDeliveryOrder>(order));
            else
                _notifications.OrderChanged.OnNext(new EntityChangedEventArgs<IOrder>(order));
        }
    }

    /// <summary>Queues changes; SubmitChanges applies them all and reports the orders touched.</summary>
    public class EditSession : IEditSession
    {
        private readonly Restaurant _data;
        private readonly List<Action> _changes = new List<Action>();
        private readonly HashSet<Order> _touched = new HashSet<Order>();

        public EditSession(Restaurant data) { _data = data; }

        internal List<Order> Apply()
        {
            _changes.ForEach(c => c());
            _changes.Clear();
            return _touched.ToList();
        }

        private void Queue(IOrderStub order, Action change)
        {
            _changes.Add(change);
            _touched.Add((Order)order);
        }

        /// <summary>A new order on tables, as staff open one; numbered on submit.</summary>
        public Order CreateTableOrder(IEnumerable<Table> tables)
        {
            var order = new Order { Tables = tables.ToList() };
            Queue(order, () => Register(order));
            return order;
        }

        private void Register(Order order)
        {
            order.Number = _data.Orders.Count == 0 ? 1 : _data.Orders.Max(o => o.Number) + 1;
            _data.Orders.Add(order);
        }

        public IDeliveryOrderStub CreateDeliveryOrder(DateTime now, string phone, string address, DateTime? promisedTime, IOrderType orderType, IClient client, IUser user)
        {
            var order = new Order { IsDelivery = true, OpenTime = now, Phone = phone, Comment = address, OrderType = (OrderType)orderType, ClientId = client?.Id };
            Queue(order, () => Register(order));
            return order;
        }

        public IOrderGuestItemStub AddOrderGuest(string name, IOrderStub order) => AddOrderGuest(null, name, order);

        public IOrderGuestItemStub AddOrderGuest(Guid? clientId, string name, IOrderStub order)
        {
            var guest = new Guest { Id = Guid.NewGuid(), Name = name, ClientId = clientId };
            Queue(order, () => ((Order)order).Guests.Add(guest));
            return guest;
        }

        public void ChangeDeliveryComment(string comment, IDeliveryOrderStub order) => Queue(order, () => ((Order)order).Comment = comment);

        public IOrderProductItemStub AddOrderProductItem(decimal amount, IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course)
        {
            var item = new OrderItem { ProductId = product.Id, Name = product.Name, Amount = amount, Price = product.Price, GuestId = (guest as Guest)?.Id };
            Queue(order, () => ((Order)order).Items.Add(item));
            return item;
        }

        public INewOrderCompoundItemStub AddOrderCompoundItem(IProduct product, IOrderStub order, IOrderGuestItemStub guest, IProductSize size, OrderItemCourse course) =>
            (OrderItem)AddOrderProductItem(1, product, order, guest, size, course);

        public void AddOrderModifierItem(int amount, IProduct product, Guid? productGroupId, IOrderStub order, INewOrderCompoundItemStub compoundItem)
        {
            var modifier = new OrderItem { ProductId = product.Id, Name = product.Name, Amount = amount, Price = product.Price };
            Queue(order, () => ((OrderItem)compoundItem).Modifiers.Add(modifier));
        }

        public void AddPaymentItem(decimal sum, string additionalData, IPaymentType paymentType, IOrder order)
        {
            var payment = new PaymentItem { Id = Guid.NewGuid(), Type = (PaymentType)paymentType, Sum = sum };
            Queue(order, () => ((Order)order).Payments.Add(payment));
        }

        public void DeletePaymentItem(IPaymentItem paymentItem, IOrder order) =>
            Queue(order, () => ((Order)order).Payments.RemoveAll(p => p.Id == paymentItem.Id));

        public void ChangePaymentItemSum(decimal sum, decimal tipSum, decimal processedSum, IPaymentItem paymentItem, IOrder order) =>
            Queue(order, () => ((Order)order).Payments.First(p => p.Id == paymentItem.Id).Sum = sum);

        public void AddFlexibleSumDiscount(decimal sum, IDiscountType discountType, IOrder order)
        {
            var discount = new DiscountItem { DiscountType = (DiscountType)discountType, Sum = sum };
            Queue(order, () => ((Order)order).Discounts.Add(discount));
        }

        public void DeleteDiscount(IDiscountItem discount, IOrder order) =>
            Queue(order, () => ((Order)order).Discounts.Remove((DiscountItem)discount));
    }
}
