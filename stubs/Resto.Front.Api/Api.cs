// Stand-in for the POS terminal's plug-in SDK (Resto.Front.Api), which no package registry serves.
// Only the types and members that the plug-in and the stand-ins call, written from those callers;
// the stand-in terminal (stubs/FrontHost) implements the services.
using Resto.Front.Api.Data.Cheques;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Brd;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Organization.Sections;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Print;
using Resto.Front.Api.Data.Screens;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.OperationContexts;
using Resto.Front.Api.UI;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace Resto.Front.Api
{
    /// <summary>
    /// What the terminal hands its plug-ins; the terminal sets every part before it constructs one.
    /// </summary>
    public static class PluginContext
    {
        public static IOperationService Operations { get; set; }
        public static INotificationService Notifications { get; set; }
        public static ILog Log { get; set; }
        public static IIntegrationService Integration { get; set; }
    }

    public interface IFrontPlugin : IDisposable
    {
    }

    public interface ILog
    {
        void Info(string message);
        void Warn(string message);
        void Error(string message);
        void Error(string message, Exception exception);
    }

    public interface IIntegrationService
    {
        string GetDataStorageDirectoryPath();
    }

    public interface IReceiptPrinter
    {
    }

    public interface IPaymentDataContext
    {
    }

    public interface ITerminalSettings
    {
        CultureInfo Culture { get; }
        bool IsMainTerminal { get; }
    }

    public interface IPaymentProcessor : IDisposable
    {
        string PaymentSystemKey { get; }
        string PaymentSystemName { get; }
    }

    /// <summary>
    /// A notification whose handler returns a value to the terminal (a block to print, or
    /// whether a scanned code was taken).
    /// </summary>
    public interface IFuncNotification<TArgs, TResult>
    {
        IDisposable Subscribe(Func<TArgs, TResult> handler);
    }

    public interface INotificationService
    {
        IObservable<EntityChangedEventArgs<IOrder>> OrderChanged { get; }
        IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged { get; }
        IObservable<(IReceiptPrinter, IViewManager)> CafeSessionOpening { get; }
        IObservable<(IReceiptPrinter, IViewManager)> CafeSessionClosing { get; }
        IObservable<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> NavigatingToPaymentScreen { get; }
        IObservable<(IOrder, IOperationService, IViewManager)> BeforeDoCheque { get; }
        IObservable<IScreen> ScreenChanged { get; }
        IFuncNotification<Guid, BillCheque> BillChequePrinting { get; }
        IFuncNotification<Guid, CashCheque> CashChequePrinting { get; }
        IFuncNotification<(string, IOrder, IOperationService, IViewManager), bool> OrderEditBarcodeScanned { get; }
    }

    public interface IOperationService
    {
        ITerminalSettings GetHostTerminalSettings();
        IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor);
        IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager, IReceiptPrinter)> callback);
        void AddNotificationMessage(string message, string source, TimeSpan? duration = null);
        void AddWarningMessage(string message, string source, TimeSpan? duration = null);
        void AddErrorMessage(string message, string source, TimeSpan? duration = null);

        ICredentials AuthenticateByPin(string pin);
        IEnumerable<IUser> GetUsers();
        bool IsAllCafeSessionsClosed();

        IEnumerable<ITerminalsGroup> GetTerminalsGroups();
        IEnumerable<IRestaurantSection> GetTerminalsGroupRestaurantSections(ITerminalsGroup terminalsGroup);
        IEnumerable<ITable> GetTables();
        IEnumerable<IProduct> GetAllProducts();
        IProduct GetProductById(Guid id);
        IProduct TryGetProductById(Guid id);
        IEnumerable<IPaymentType> GetPaymentTypes();
        IPaymentType TryGetPaymentTypeById(Guid id);
        IEnumerable<IDiscountType> GetDiscountTypes();
        IDiscountType TryGetDiscountTypeById(Guid id);
        IEnumerable<IDonationType> GetDonationTypesCompatibleWith(IOrder order);
        IEnumerable<IOrderType> GetOrderTypes();
        IClient TryGetClientByPhone(ICredentials credentials, string phone);

        IEnumerable<IOrder> GetOrders(bool includeDeleted = false, bool includePreviousSessions = false);
        IOrder GetOrderById(Guid id);
        IOrder TryGetOrderById(Guid id);
        bool CheckCanEditOrder(ICredentials credentials, IOrder order);
        IEditSession CreateEditSession();
        void SubmitChanges(ICredentials credentials, IEditSession session);
        void AddClientToOrder(ICredentials credentials, IOrder order, IClient client);
        void AddDonation(ICredentials credentials, IOrder order, IDonationType donationType, IPaymentType paymentType, string comment, bool isProcessed, decimal sum);
        void CancelBill(ICredentials credentials, IOrder order);
        void PayOrder(ICredentials credentials, IOrder order, IPointOfSale pointOfSale);

        void PrintBillCheque(ICredentials credentials, IOrder order, PrinterSelectionMode printerSelectionMode);
        IPrinterRef TryGetReceiptChequePrinter();
        void Print(IPrinterRef printer, XElement document);
    }
}

namespace Resto.Front.Api.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PluginLicenseModuleIdAttribute : Attribute
    {
        public PluginLicenseModuleIdAttribute(int moduleId)
        {
        }
    }
}

namespace Resto.Front.Api.Exceptions
{
    public class EntityAlreadyInUseException : Exception
    {
    }

    public class PaymentActionCancelledException : Exception
    {
    }

    public class PaymentActionFailedException : Exception
    {
        public PaymentActionFailedException(string message) : base(message)
        {
        }
    }

    public class PaymentTypeConfigurationException : Exception
    {
        public PaymentTypeConfigurationException(Guid paymentItemId, string message) : base(message)
        {
        }
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager
    {
        void ShowOkPopup(string title, string message);
        bool ShowOkCancelPopup(string title, string message);
        void ShowErrorPopup(string message);
        object ShowExtendedInputDialog(string title, string subtitle, ExtendedInputDialogSettings settings);
    }

    public class ExtendedInputDialogSettings
    {
        public bool EnablePhone { get; set; }
        public string TabTitlePhone { get; set; }
        public bool EnableNumericString { get; set; }
        public string TabTitleNumericString { get; set; }
    }

    /// <summary>What the input dialog gives back from its phone tab.</summary>
    public class PhoneInputDialogResult
    {
        public string PhoneNumber { get; set; }
    }

    /// <summary>What the input dialog gives back from its numeric tab.</summary>
    public class NumericStringInputDialogResult
    {
        public string Result { get; set; }
    }
}

namespace Resto.Front.Api.OperationContexts
{
    public interface INavigatingToPaymentScreenOperationContext
    {
    }
}

namespace Resto.Front.Api.Data.Screens
{
    public interface IScreen
    {
    }

    public interface IDeliveryOrderEditScreen : IScreen
    {
        Resto.Front.Api.Data.Orders.IDeliveryOrder Order { get; }
    }
}

namespace Resto.Front.Api.Data.Common
{
    public class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity)
        {
            Entity = entity;
        }

        public T Entity { get; }
    }
}

namespace Resto.Front.Api.Data.Security
{
    public interface ICredentials
    {
    }

    public interface IUser
    {
        Guid Id { get; }
        string Name { get; }
    }
}

namespace Resto.Front.Api.Data.Print
{
    public enum PrinterSelectionMode
    {
        Default
    }

    public interface IPrinterRef
    {
    }
}

namespace Resto.Front.Api.Data.Cheques
{
    public class BillCheque
    {
        public XElement AfterFooter { get; set; }
    }

    public class CashCheque
    {
        public XElement AfterCheque { get; set; }
    }
}

namespace Resto.Front.Api.Data.Brd
{
    public interface IClient
    {
        Guid Id { get; }
    }
}
