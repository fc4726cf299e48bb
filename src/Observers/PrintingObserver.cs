/*
 * Adds a QR block to printed bill and cash cheques. The constructor first makes sure
 * ChequeContent.json exists in the plugin data directory, writing default text lines if it does
 * not. It then subscribes AddQrToBill and AddQrToCash to the platform's cheque printing
 * notifications. Each handler builds a URL from QrUrl, CompanyBranchId and the Guid it receives,
 * and MakeQr rereads the JSON on every call to surround the QR code with the configured text
 * lines. Failures are logged, and the handler or MakeQr returns null.
 */
using LormeDor.Plugins.Front.Dravaren.DTOs;
using LormeDor.Plugins.Front.Dravaren.Properties;
using Newtonsoft.Json;
using Resto.Front.Api;
using Resto.Front.Api.Data.Cheques;
using Resto.Framework.Common.Print.Tags.Xml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Disposables;
using System.Xml.Linq;

namespace LormeDor.Plugins.Front.Dravaren.Observers
{
    public class PrintingObserver : IDisposable
    {
        private readonly CompositeDisposable _subscriptions;

        public PrintingObserver()
        {
            // Runs before subscribing so the file MakeQr reads is in place before the first cheque
            // prints.
            CreateChequeJson();
            _subscriptions = new CompositeDisposable()
            {
                PluginContext.Notifications.BillChequePrinting
                .Subscribe(AddQrToBill),

                PluginContext.Notifications.CashChequePrinting
                .Subscribe(AddQrToCash)
            };

            PluginContext.Log.Info("PrintingObserver started");
        }

        /// <summary>
        /// Puts the QR block in AfterCheque, where the bill variant uses AfterFooter. The QR text
        /// is QrUrl, CompanyBranchId and the Guid joined by slashes.
        /// </summary>
        private CashCheque AddQrToCash(Guid guid)
        {
            try
            {
                CashCheque cashCheque = new CashCheque();
                var qr = string.Format("{0}/{1}/{2}", AppSettings.Default.QrUrl, AppSettings.Default.CompanyBranchId, guid);
                XElement doc = new XElement("doc");
                doc.Add(MakeQr(qr));
                cashCheque.AfterCheque = doc;
                return cashCheque;
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(string.Format("addToQr{0}", exception));
                return null;
            }
        }

        private static BillCheque AddQrToBill(Guid guid)
        {
            try
            {
                BillCheque billCheque = new BillCheque();
                var qr = string.Format("{0}/{1}/{2}", AppSettings.Default.QrUrl, AppSettings.Default.CompanyBranchId, guid);
                XElement doc = new XElement("doc");
                doc.Add(MakeQr(qr));
                billCheque.AfterFooter = doc;
                PluginContext.Log.Info("QR printed.");

                return billCheque;
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(string.Format("addToQr{0}", exception));
                return null;
            }
        }

        /// <summary>
        /// Maps each line's FontSize 0, 1 or 2 to the F0, F1 or F2 tag, centered, keeping file
        /// order. A line with any other size is logged and left out, so a bad size drops that line
        /// without failing the cheque.
        /// </summary>
        private static List<XElement> MakeTextLinesQr(List<ChequeLine> ChequeLines)
        {
            var xElements = new List<XElement>();
            foreach (var line in ChequeLines)
            {
                if (line.FontSize == 0)
                {
                    xElements.Add(new Center(new F0(line.Text.ToString())));
                }
                else if (line.FontSize == 1)
                {
                    xElements.Add(new Center(new F1(line.Text.ToString())));
                }
                else if (line.FontSize == 2)
                {
                    xElements.Add(new Center(new F2(line.Text.ToString())));
                }
                else
                {
                    PluginContext.Log.Warn("Font size must be 0, 1 or 2. Check cheque configuration file.");
                }
            }
            return xElements;
        }

        /// <summary>
        /// Because the file is read on each call, edits to ChequeContent.json show on the next
        /// printed cheque. A missing or malformed file, or a null line list, ends in the catch and
        /// returns null.
        /// </summary>
        public static XElement[] MakeQr(string qr)
        {
            try
            {
                ChequeDTO chequeDTO;
                using (StreamReader r = new StreamReader(Path.Combine(PluginContext.Integration.GetDataStorageDirectoryPath(), "ChequeContent.json")))
                {
                    chequeDTO = JsonConvert.DeserializeObject<ChequeDTO>(r.ReadToEnd());
                }

                var elements = new List<XElement>();
                elements.AddRange(MakeTextLinesQr(chequeDTO.ChequeLinesBefore));
                elements.Add(new QRCode(qr));
                elements.AddRange(MakeTextLinesQr(chequeDTO.ChequeLineAfter));
                PluginContext.Log.Info("QR code successfully generated");
                return elements.ToArray();
            }
            catch (Exception exception)
            {
                PluginContext.Log.Error(string.Format("Error in MakeQr {0}", exception));
                return null;
            }
        }

        /// <summary>
        /// An existing file is never overwritten: it is only parsed as a check, and a parse failure
        /// shows an error message and is logged, leaving the file as it is. A missing file gets
        /// default content with three lines before the QR code and two after.
        /// </summary>
        private static void CreateChequeJson()
        {
            var path = Path.Combine(PluginContext.Integration.GetDataStorageDirectoryPath(), "ChequeContent.json");
            if (!File.Exists(path))
            {
                using (StreamWriter streamWriter = new StreamWriter(path, false))
                {
                    // The property names here must match what MakeQr reads from ChequeDTO, namely
                    // ChequeLinesBefore and ChequeLineAfter, since this text is deserialized into
                    // it.
                    streamWriter.WriteLine("{\"ChequeLinesBefore\":[{\"Text\":\"Cashless Payment\",\"FontSize\":2}," +
                        "{\"Text\":\"Scan QR code using your smartphone\",\"FontSize\":0}, " +
                        " {\"Text\":\" &#xA;\",\"FontSize\":0}]," +
                        "\"ChequeLineAfter\":[{\"Text\":\"           \",\"FontSize\":0}, " +
                        "{\"Text\":\"Powered by DRAVAREN.US\",\"FontSize\":0}]}");
                }
            }
            else
            {
                try
                {
                    using (StreamReader r = new StreamReader(path))
                    {
                        JsonConvert.DeserializeObject<ChequeDTO>(r.ReadToEnd());
                    }
                }
                catch
                {
                    PluginContext.Operations.AddErrorMessage("Error DeserializeObject ChequeContent.json", "Dravaren");
                    PluginContext.Log.Error("Error DeserializeObject ChequeContent.json");
                }
            }
        }

        public void Dispose()
        {
            PluginContext.Log.Info("PrintingObserver Disposed");
            _subscriptions.Dispose();
        }
    }
}
