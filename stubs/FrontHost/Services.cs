// Stand-in POS terminal: the services it hands the plug-in through PluginContext.
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Cheques;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Print;
using Resto.Front.Api.Data.Screens;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Editors.Stubs;
using Resto.Front.Api.OperationContexts;
using Resto.Front.Api.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reactive.Subjects;
using System.Xml.Linq;

namespace FrontHost
{
    /// <summary>
    /// Supplies the console-backed services a plug-in reaches through PluginContext: log lines,
    /// popups and dialog prompts go to the given TextWriter. The OkCancel popup and the input
    /// dialog each block on one line of the given TextReader; the popup returns true only for "ok"
    /// in any case, and the dialog wraps the trimmed answer as a phone result when the settings ask
    /// for a phone, or as a numeric string otherwise. Notifications exposes Rx subjects the host
    /// fires with OnNext, and FuncNotification, whose Raise calls each handler on a copy of the
    /// list and collects their results in subscription order. Each Unsubscriber runs its action on
    /// the first Dispose only.
    /// </summary>
    public class ConsoleLog : ILog
    {
        private readonly TextWriter _out;
        public ConsoleLog(TextWriter output) { _out = output; }
        public void Info(string message) => _out.WriteLine($"[INFO] {message}");
        public void Warn(string message) => _out.WriteLine($"[WARN] {message}");
        public void Error(string message) => _out.WriteLine($"[ERROR] {message}");
        public void Error(string message, Exception exception) => _out.WriteLine($"[ERROR] {message} {exception}");
    }

    public class Integration : IIntegrationService
    {
        private readonly string _path;
        public Integration(string path) { _path = path; Directory.CreateDirectory(path); }
        public string GetDataStorageDirectoryPath() => _path;
    }

    public class ReceiptPrinter : IReceiptPrinter, IPrinterRef
    {
    }

    public class PointOfSale : IPointOfSale, INavigatingToPaymentScreenOperationContext
    {
    }

    public class Screen : IScreen
    {
    }

    public class DeliveryOrderEditScreen : IDeliveryOrderEditScreen
    {
        public DeliveryOrderEditScreen(IDeliveryOrder order) { Order = order; }
        public IDeliveryOrder Order { get; }
    }

    /// <summary>Popups go to the console; an input dialog reads its answer from the console.</summary>
    public class ViewManager : IViewManager
    {
        private readonly TextReader _in;
        private readonly TextWriter _out;
        public ViewManager(TextReader input, TextWriter output) { _in = input; _out = output; }
        public void ShowOkPopup(string title, string message) => _out.WriteLine($"[POPUP] {title}: {message}");
        public void ShowErrorPopup(string message) => _out.WriteLine($"[POPUP ERROR] {message}");

        public bool ShowOkCancelPopup(string title, string message)
        {
            _out.WriteLine($"[POPUP] {title}: {message} (ok/cancel)");
            return _in.ReadLine()?.Trim().ToLowerInvariant() == "ok";
        }

        public object ShowExtendedInputDialog(string title, string subtitle, ExtendedInputDialogSettings settings)
        {
            _out.WriteLine($"[INPUT] {title}");
            var answer = _in.ReadLine()?.Trim();
            if (settings.EnablePhone)
                return new PhoneInputDialogResult { PhoneNumber = answer };
            return new NumericStringInputDialogResult { Result = answer };
        }
    }

    public class FuncNotification<TArgs, TResult> : IFuncNotification<TArgs, TResult>
    {
        private readonly List<Func<TArgs, TResult>> _handlers = new List<Func<TArgs, TResult>>();

        public IDisposable Subscribe(Func<TArgs, TResult> handler)
        {
            _handlers.Add(handler);
            return new Unsubscriber(() => _handlers.Remove(handler));
        }

        public List<TResult> Raise(TArgs args) => _handlers.ToList().Select(h => h(args)).ToList();
    }

    public class Unsubscriber : IDisposable
    {
        private Action _action;
        public Unsubscriber(Action action) { _action = action; }
        public void Dispose() { _action?.Invoke(); _action = null; }
    }

    public class Notifications : INotificationService
    {
        public Subject<EntityChangedEventArgs<IOrder>> OrderChanged { get; } = new Subject<EntityChangedEventArgs<IOrder>>();
        public Subject<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged { get; } = new Subject<EntityChangedEventArgs<IDeliveryOrder>>();
        public Subject<(IReceiptPrinter, IViewManager)> CafeSessionOpening { get; } = new Subject<(IReceiptPrinter, IViewManager)>();
        public Subject<(IReceiptPrinter, IViewManager)> CafeSessionClosing { get; } = new Subject<(IReceiptPrinter, IViewManager)>();
        public Subject<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> NavigatingToPaymentScreen { get; } =
            new Subject<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)>();
        public Subject<(IOrder, IOperationService, IViewManager)> BeforeDoCheque { get; } = new Subject<(IOrder, IOperationService, IViewManager)>();
        public Subject<IScreen> ScreenChanged { get; } = new Subject<IScreen>();
        public FuncNotification<Guid, BillCheque> BillChequePrinting { get; } = new FuncNotification<Guid, BillCheque>();
        public FuncNotification<Guid, CashCheque> CashChequePrinting { get; } = new FuncNotification<Guid, CashCheque>();
        public FuncNotification<(string, IOrder, IOperationService, IViewManager), bool> OrderEditBarcodeScanned { get; } =
            new FuncNotification<(string, IOrder, IOperationService, IViewManager), bool>();

        IObservable<EntityChangedEventArgs<IOrder>> INotificationService.OrderChanged => OrderChanged;
        IObservable<EntityChangedEventArgs<IDeliveryOrder>> INotificationService.DeliveryOrderChanged => DeliveryOrderChanged;
        IObservable<(IReceiptPrinter, IViewManager)> INotificationService.CafeSessionOpening => CafeSessionOpening;
        IObservable<(IReceiptPrinter, IViewManager)> INotificationService.CafeSessionClosing => CafeSessionClosing;
        IObservable<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> INotificationService.NavigatingToPaymentScreen => NavigatingToPaymentScreen;
        IObservable<(IOrder, IOperationService, IViewManager)> INotificationService.BeforeDoCheque => BeforeDoCheque;
        IObservable<IScreen> INotificationService.ScreenChanged => ScreenChanged;
        IFuncNotification<Guid, BillCheque> INotificationService.BillChequePrinting => BillChequePrinting;
        IFuncNotification<Guid, CashCheque> INotificationService.CashChequePrinting => CashChequePrinting;
        IFuncNotification<(string, IOrder, IOperationService, IViewManager), bool> INotificationService.OrderEditBarcodeScanned => OrderEditBarcodeScanned;
    }

    public class MenuButton
    {
        public string Caption { get; set; }
        public Action<(IViewManager, IReceiptPrinter)> Callback { get; set; }
    }

    public class TerminalSettings : ITerminalSettings
    {
        public CultureInfo Culture { get; set; }
        public bool IsMainTerminal { get; set; }
    }
}
