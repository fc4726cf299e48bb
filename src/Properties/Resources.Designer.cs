namespace LormeDor.Plugins.Front.Dravaren.Properties {
    /// <summary>
    ///   Класс ресурсов со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс создан с помощью генератора классов StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, используемый этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("LormeDor.Plugins.Front.Dravaren.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурсов со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string AccrualsButton {
            get {
                return ResourceManager.GetString("AccrualsButton", resourceCulture);
            }
        }
        
        public static string ActionsToAddItemsNotify {
            get {
                return ResourceManager.GetString("ActionsToAddItemsNotify", resourceCulture);
            }
        }
        
        public static string AddBonuses {
            get {
                return ResourceManager.GetString("AddBonuses", resourceCulture);
            }
        }
        
        public static string AddHeader {
            get {
                return ResourceManager.GetString("AddHeader", resourceCulture);
            }
        }
        
        public static string Address {
            get {
                return ResourceManager.GetString("Address", resourceCulture);
            }
        }
        
        public static string AddToOrderButton {
            get {
                return ResourceManager.GetString("AddToOrderButton", resourceCulture);
            }
        }
        
        public static string AmountHeader {
            get {
                return ResourceManager.GetString("AmountHeader", resourceCulture);
            }
        }
        
        public static string ApiTransportSuccessfulRefresh {
            get {
                return ResourceManager.GetString("ApiTransportSuccessfulRefresh", resourceCulture);
            }
        }
        
        public static string ApiTransportWrongData {
            get {
                return ResourceManager.GetString("ApiTransportWrongData", resourceCulture);
            }
        }
        
        public static string AuthErrorLabel {
            get {
                return ResourceManager.GetString("AuthErrorLabel", resourceCulture);
            }
        }
        
        public static string Authorization {
            get {
                return ResourceManager.GetString("Authorization", resourceCulture);
            }
        }
        
        public static string AuthorizationSuccessful {
            get {
                return ResourceManager.GetString("AuthorizationSuccessful", resourceCulture);
            }
        }
        
        public static string AuthorizationWrongData {
            get {
                return ResourceManager.GetString("AuthorizationWrongData", resourceCulture);
            }
        }
        
        public static string Balance {
            get {
                return ResourceManager.GetString("Balance", resourceCulture);
            }
        }
        
        public static string ByCardNumberLabel {
            get {
                return ResourceManager.GetString("ByCardNumberLabel", resourceCulture);
            }
        }
        
        public static string ByPhoneNumberLabel {
            get {
                return ResourceManager.GetString("ByPhoneNumberLabel", resourceCulture);
            }
        }
        
        public static string ByQRLabel {
            get {
                return ResourceManager.GetString("ByQRLabel", resourceCulture);
            }
        }
        
        public static string Calculate {
            get {
                return ResourceManager.GetString("Calculate", resourceCulture);
            }
        }
        
        public static string CancelButton {
            get {
                return ResourceManager.GetString("CancelButton", resourceCulture);
            }
        }
        
        public static string Cashier {
            get {
                return ResourceManager.GetString("Cashier", resourceCulture);
            }
        }
        
        public static string CashRegister {
            get {
                return ResourceManager.GetString("CashRegister", resourceCulture);
            }
        }
        
        public static string Client {
            get {
                return ResourceManager.GetString("Client", resourceCulture);
            }
        }
        
        public static string ClientFinded {
            get {
                return ResourceManager.GetString("ClientFinded", resourceCulture);
            }
        }
        
        public static string ClientNotFound {
            get {
                return ResourceManager.GetString("ClientNotFound", resourceCulture);
            }
        }
        
        public static string Customer {
            get {
                return ResourceManager.GetString("Customer", resourceCulture);
            }
        }
        
        public static string Date {
            get {
                return ResourceManager.GetString("Date", resourceCulture);
            }
        }
        
        public static string DateOrderHeader {
            get {
                return ResourceManager.GetString("DateOrderHeader", resourceCulture);
            }
        }
        
        public static string DeliveryAddressHeader {
            get {
                return ResourceManager.GetString("DeliveryAddressHeader", resourceCulture);
            }
        }
        
        public static string DeliveryHeader {
            get {
                return ResourceManager.GetString("DeliveryHeader", resourceCulture);
            }
        }
        
        public static string Discount {
            get {
                return ResourceManager.GetString("Discount", resourceCulture);
            }
        }
        
        public static string EmptyDateTime {
            get {
                return ResourceManager.GetString("EmptyDateTime", resourceCulture);
            }
        }
        
        public static string EnterCardNumber {
            get {
                return ResourceManager.GetString("EnterCardNumber", resourceCulture);
            }
        }
        
        public static string EnterPhoneNumber {
            get {
                return ResourceManager.GetString("EnterPhoneNumber", resourceCulture);
            }
        }
        
        public static string ErrorIsSearchingClient {
            get {
                return ResourceManager.GetString("ErrorIsSearchingClient", resourceCulture);
            }
        }
        
        public static string ErrorPaymentAdd {
            get {
                return ResourceManager.GetString("ErrorPaymentAdd", resourceCulture);
            }
        }
        
        public static string ErrorPaymentPay {
            get {
                return ResourceManager.GetString("ErrorPaymentPay", resourceCulture);
            }
        }
        
        public static string ErrorPrint {
            get {
                return ResourceManager.GetString("ErrorPrint", resourceCulture);
            }
        }
        
        public static string FindClint {
            get {
                return ResourceManager.GetString("FindClint", resourceCulture);
            }
        }
        
        public static string FindPisonMyPhone {
            get {
                return ResourceManager.GetString("FindPisonMyPhone", resourceCulture);
            }
        }
        
        public static string FullAmount {
            get {
                return ResourceManager.GetString("FullAmount", resourceCulture);
            }
        }
        
        public static string GoodsAddedNotify {
            get {
                return ResourceManager.GetString("GoodsAddedNotify", resourceCulture);
            }
        }
        
        public static string GoodsHeader {
            get {
                return ResourceManager.GetString("GoodsHeader", resourceCulture);
            }
        }
        
        public static string GuestBill {
            get {
                return ResourceManager.GetString("GuestBill", resourceCulture);
            }
        }
        
        public static string HistoryEmpty {
            get {
                return ResourceManager.GetString("HistoryEmpty", resourceCulture);
            }
        }
        
        public static string IikoTrnRefresh {
            get {
                return ResourceManager.GetString("IikoTrnRefresh", resourceCulture);
            }
        }
        
        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        public static string LogInButton {
            get {
                return ResourceManager.GetString("LogInButton", resourceCulture);
            }
        }
        
        public static string MoreDetaile {
            get {
                return ResourceManager.GetString("MoreDetaile", resourceCulture);
            }
        }
        
        public static string NameProduct {
            get {
                return ResourceManager.GetString("NameProduct", resourceCulture);
            }
        }
        
        public static string NewDeliveryCreated {
            get {
                return ResourceManager.GetString("NewDeliveryCreated", resourceCulture);
            }
        }
        
        public static string NewDeliveryFailed {
            get {
                return ResourceManager.GetString("NewDeliveryFailed", resourceCulture);
            }
        }
        
        public static string NotAauthError {
            get {
                return ResourceManager.GetString("NotAauthError", resourceCulture);
            }
        }
        
        public static string NumberOfPositionsHeader {
            get {
                return ResourceManager.GetString("NumberOfPositionsHeader", resourceCulture);
            }
        }
        
        public static string Order {
            get {
                return ResourceManager.GetString("Order", resourceCulture);
            }
        }
        
        public static string OrderNumberHeader {
            get {
                return ResourceManager.GetString("OrderNumberHeader", resourceCulture);
            }
        }
        
        public static string OrderPrice {
            get {
                return ResourceManager.GetString("OrderPrice", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string PlaginStarted {
            get {
                return ResourceManager.GetString("PlaginStarted", resourceCulture);
            }
        }
        
        public static string PluginError {
            get {
                return ResourceManager.GetString("PluginError", resourceCulture);
            }
        }
        
        public static string PricetHeader {
            get {
                return ResourceManager.GetString("PricetHeader", resourceCulture);
            }
        }
        
        public static string PrintHeader {
            get {
                return ResourceManager.GetString("PrintHeader", resourceCulture);
            }
        }
        
        public static string QtyAmout {
            get {
                return ResourceManager.GetString("QtyAmout", resourceCulture);
            }
        }
        
        public static string DravarenAuthorization {
            get {
                return ResourceManager.GetString("DravarenAuthorization", resourceCulture);
            }
        }
        
        public static string RestartWebSocketClient {
            get {
                return ResourceManager.GetString("RestartWebSocketClient", resourceCulture);
            }
        }
        
        public static string SaveButton {
            get {
                return ResourceManager.GetString("SaveButton", resourceCulture);
            }
        }
        
        public static string ScanQR {
            get {
                return ResourceManager.GetString("ScanQR", resourceCulture);
            }
        }
        
        public static string ScanQrError {
            get {
                return ResourceManager.GetString("ScanQrError", resourceCulture);
            }
        }
        
        public static string SearchClientFailedNotify {
            get {
                return ResourceManager.GetString("SearchClientFailedNotify", resourceCulture);
            }
        }
        
        public static string SearchClientNotify {
            get {
                return ResourceManager.GetString("SearchClientNotify", resourceCulture);
            }
        }
        
        public static string SearchClientDravaren {
            get {
                return ResourceManager.GetString("SearchClientDravaren", resourceCulture);
            }
        }
        
        public static string SuccessfulPrint {
            get {
                return ResourceManager.GetString("SuccessfulPrint", resourceCulture);
            }
        }
        
        public static string Table {
            get {
                return ResourceManager.GetString("Table", resourceCulture);
            }
        }
        
        public static string TableNorPayed {
            get {
                return ResourceManager.GetString("TableNorPayed", resourceCulture);
            }
        }
        
        public static string TablePayed {
            get {
                return ResourceManager.GetString("TablePayed", resourceCulture);
            }
        }
        
        public static string ToPay {
            get {
                return ResourceManager.GetString("ToPay", resourceCulture);
            }
        }
        
        public static string TotalSum {
            get {
                return ResourceManager.GetString("TotalSum", resourceCulture);
            }
        }
        
        public static string TotalToPay {
            get {
                return ResourceManager.GetString("TotalToPay", resourceCulture);
            }
        }
        
        public static string WriteOffButton {
            get {
                return ResourceManager.GetString("WriteOffButton", resourceCulture);
            }
        }
        
        public static string WriteSumToPay {
            get {
                return ResourceManager.GetString("WriteSumToPay", resourceCulture);
            }
        }
        
        public static string WrongAdress {
            get {
                return ResourceManager.GetString("WrongAdress", resourceCulture);
            }
        }
        
        public static string Сurrency {
            get {
                return ResourceManager.GetString("Сurrency", resourceCulture);
            }
        }
    }
}
