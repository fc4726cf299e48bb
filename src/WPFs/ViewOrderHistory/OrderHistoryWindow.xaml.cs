/*
 * Shows one past order's dishes and modifiers as rows priced at the current product price, and
 * sends the marked rows to a delivery. The create button narrows the kept IntermediateData to the
 * rows with NeedToAdd and calls OrderCreater.CreateOrUpdateOrder, using a null delivery for a new
 * one. If adding to an existing delivery throws, it subscribes to screen changes. On the first
 * change to a screen that is not a delivery-edit screen, it retries the same update and then
 * disposes every stored subscription. Either way, both this window and the listing window close.
 */
using Resto.Front.Api;
using Resto.Front.Api.Attributes;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Screens;
using Resto.Front.Api.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;


namespace LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory
{
    internal partial class OrderHistoryWindow : Window, IComponentConnector
    {
        /// <summary>
        /// The delivery that goods are added to; null creates a new one.
        /// </summary>
        private IDeliveryOrder _delivery;

        /// <summary>
        /// Kept by each window, so a retry after a failed update re-sends this window's selection
        /// and delivery, whatever window is opened later.
        /// </summary>
        private DTOs.IntermediateData _intermediateOrdes = new DTOs.IntermediateData();

        /// <summary>
        /// Static, so it is shared by every window; any retry disposes and clears the whole list.
        /// </summary>
        private static readonly List<IDisposable> _subscriptions = new List<IDisposable>();

        /// <summary>
        /// One entry per grid row, dishes first and then modifiers; the rows whose NeedToAdd is
        /// true are what gets sent.
        /// </summary>
        private readonly List<Order> _orders = new List<Order>();

        private AllOrdersWPF _window;

        /// <summary>
        /// Counts the rows added, dishes and modifiers alike.
        /// </summary>
        private int _numberProducts;

        public OrderHistoryWindow(DTOs.IntermediateData intermediateOrdes, IDeliveryOrder delivery, AllOrdersWPF window)
        {
            InitializeComponent();
            _delivery = delivery;
            _intermediateOrdes = intermediateOrdes;
            Resources.Add(SystemParameters.VerticalScrollBarWidthKey, 50.0);
            ShowInTaskbar = false;
            _window = window;

            // Добавляем товары:
            if (intermediateOrdes.Items != null)
            {
                foreach (var item in intermediateOrdes.Items)
                {
                    // The price is the product's current price times the amount, rounded to 2
                    // places; for example, 12.345 × 2 = 24.690 becomes 24.69.
                    Order order = new Order
                    {
                        Index = _orders.Count,
                        Product = item.DishName,
                        Amount = item.DishAmountInt.ToString(),
                        Price = decimal.Round(PluginContext.Operations.GetProductById(item.DishId).Price * item.DishAmountInt, 2).ToString(),
                        NeedToAdd = false,
                        Item = item
                    };

                    _orders.Add(order);
                    griedOrder.Items.Add(order);
                    _numberProducts++;
                }
            }

            // Добавляем модификаторы:
            if (intermediateOrdes.Modifiers != null)
            {
                foreach (var modifier in intermediateOrdes.Modifiers)
                {
                    // Modifiers are listed after all dishes as separate rows, not under their
                    // dish, and their Index stays 0.
                    Order order = new Order
                    {
                        Product = modifier.ModifierName,
                        Amount = modifier.ModifierAmountInt.ToString(),
                        Price = decimal.Round(PluginContext.Operations.GetProductById(modifier.ModifierId).Price * modifier.ModifierAmountInt, 2).ToString(),
                        NeedToAdd = false,
                        Item = modifier
                    };

                    _orders.Add(order);
                    griedOrder.Items.Add(order);
                    _numberProducts++;
                }
            }



        }

        /// <summary>
        /// Обработчик нажатия на кнопку "Назад"
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Обработчик нажатия на кнопку "Создать доставку"
        /// </summary>
        private void CreateReserve_Click(object sender, RoutedEventArgs e)
        {
            // Overwrites the lists on the object kept by this window, which is the same object
            // AllOrdersWPF passed in. With no rows marked, both lists become empty.
            _intermediateOrdes.Items = _orders.Where(w => w.NeedToAdd && w.Item is DTOs.Item).Select(s => s.Item as DTOs.Item).ToList();
            _intermediateOrdes.Modifiers = _orders.Where(w => w.NeedToAdd && w.Item is DTOs.Modifier).Select(s => s.Item as DTOs.Modifier).ToList();
            try
            {
                OrderCreater.CreateOrUpdateOrder(_intermediateOrdes, _delivery);

                if (_delivery != null)
                    PluginContext.Operations.AddNotificationMessage($"{Properties.Resources.GoodsAddedNotify} #{_delivery.Number}", "Dravaren");
                else
                    PluginContext.Operations.AddNotificationMessage(Properties.Resources.NewDeliveryCreated ?? "", "Dravaren");
            }
            catch
            {
                if (_delivery != null)
                {
                    // The retry captures this window's data and delivery. It fires on the first
                    // screen that is not a delivery-edit screen.
                    _subscriptions.Add(PluginContext.Notifications.ScreenChanged.Where(w => !(w is IDeliveryOrderEditScreen)).Subscribe<IScreen>(screen => OutFromDelivety(_intermediateOrdes, _delivery)));

                    PluginContext.Operations.AddNotificationMessage($"{Properties.Resources.ActionsToAddItemsNotify} #{_delivery.Number}", "Dravaren");
                }
                else
                {
                    PluginContext.Operations.AddWarningMessage(Properties.Resources.NewDeliveryFailed ?? "", "Dravaren");
                }
            }

            // The listing window is closed first, then this one, on success and failure alike.
            _window.Close();
            Close();
        }

        /// <summary>
        /// Обработчик выхода с экрана доставки
        /// </summary>
        private static void OutFromDelivety(DTOs.IntermediateData intermediateOrdes, IDeliveryOrder delivery)
        {
            // Обновление заказа
            try
            {
                // A failed retry only warns. It is not tried again, since the subscriptions are
                // disposed below either way.
                OrderCreater.CreateOrUpdateOrder(intermediateOrdes, delivery);
            }
            catch
            {
                PluginContext.Operations.AddWarningMessage(Properties.Resources.NewDeliveryFailed ?? "", "Dravaren");
            }

            // Отписка с экрана
            for (var i = 0; i < _subscriptions.Count; i++)
            {
                // Disposes every stored subscription, not only the one that fired.
                _subscriptions[i].Dispose();
            }
            _subscriptions.Clear();
        }
    }

    /// <summary>
    /// One grid row. Amount and Price are display strings, and Item holds the DTOs.Item or
    /// DTOs.Modifier it came from, which CreateReserve_Click splits by type.
    /// </summary>
    class Order
    {
        public int Index { get; set; }

        public string Product { get; set; }

        public string Amount { get; set; }

        public string Price { get; set; }

        public bool NeedToAdd { get; set; }

        public object Item { get; set; }
    }
}
