/*
 * Fetches a sales OLAP report from a Resto server and turns its JSON into whatever type the caller
 * names. GetReport loads the server address and credentials from TRNData.json into _trnData.
 * GetKey then logs in with the lowercase SHA1 hex of the password and returns the session key as
 * plain text. The key goes in the query string of the report POST and of a logout call, which is
 * sent after the reply or, on a WebException, before the exception is rethrown. The request type
 * picks which pair of static field lists forms the report rows and sums.
 */
using LormeDor.Plugins.Front.Dravaren.WPFs.RefreshTRNData.DTOs;
using Newtonsoft.Json;
using Resto.Front.Api;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace LormeDor.Plugins.Front.Dravaren
{
    public static class ApiServer
    {
        /// <summary>
        /// Selects the field set for GetReport: Preview uses the two short first lists, FullData
        /// the longer second lists with dish-level fields.
        /// </summary>
        public enum TypeRequest
        {
            Preview = 1,
            FullData = 2
        }

        /// <summary>
        /// Row grouping fields for FullData. The report returns one row per distinct combination of
        /// these values.
        /// </summary>
        private static readonly List<string> _secondRequestitemsGroupBy = new List<string>()
        {
            "DishName",
            "DishAmountInt",
            "Delivery.CustomerPhone",
            "Delivery.CustomerName",
            "DishType",
            "UniqOrderId.Id",
            "DishId",
            "SoldWithDish",
            "PrechequeTime",
            "OrderType",
            "Delivery.Address",
            "OrderNum",
            "PayTypes.GUID",
            "CashRegisterName",
            "Cashier",
            "OrderDiscount.Type.IDs"
        };

        /// <summary>
        /// Fields summed within each grouped FullData row.
        /// </summary>
        private static readonly List<string> _secondRequestitemsAgrigateBy = new List<string>()
        {
            "DishDiscountSumInt",
            "VAT.Sum",
            "DiscountSum"

        };

        /// <summary>
        /// Preview grouping gives one row per combination of time, delivery flag, number, order id
        /// and phone, with no dish detail.
        /// </summary>
        private static readonly List<string> _firstRequestitemsGroupBy = new List<string>()
        {
            "PrechequeTime",
            "Delivery.IsDelivery",
            "OrderNum",
            "UniqOrderId.Id",
            "Delivery.CustomerPhone"
        };

        private static readonly List<string> _firstRequestitemsAgrigateBy = new List<string>()
        {
            "DishDiscountSumInt"
        };


        /// <summary>
        /// Filled anew from file on each GetReport call and read by GetKey, so GetKey depends on
        /// GetReport having loaded it first.
        /// </summary>
        private static OLAPDataDTO _trnData { get; set; }

        /// <summary>
        /// dateFrom and dateTo go into the filter as given, and both ends of the range are
        /// included.
        /// </summary>
        public static T GetReport<T>(string dateFrom, string dateTo, TypeRequest type)
        {
            // The file is reread on every call, so changes to the address or login take effect on
            // the next report.
            var filePath = Path.Combine(PluginContext.Integration.GetDataStorageDirectoryPath(), "TRNData.json");
            using (var JsonStream = File.OpenRead(filePath))
            {
                byte[] buffer = new byte[JsonStream.Length];
                JsonStream.Read(buffer, 0, buffer.Length);
               
                _trnData = Newtonsoft.Json.JsonConvert.DeserializeObject<OLAPDataDTO>(Encoding.Default.GetString(buffer));
            }
            // GetKey throws when login fails, so no request goes out without a key.
            var key = GetKey();
            try
            {
                // These empty lists are what gets sent when type matches neither enum value.
                var group = new List<string> { };
                var agrigate = new List<string> { };

                if (type == TypeRequest.Preview)
                {
                    group = _firstRequestitemsGroupBy;
                    agrigate = _firstRequestitemsAgrigateBy;
                }
                else if (type == TypeRequest.FullData)
                {
                    group = _secondRequestitemsGroupBy;
                    agrigate = _secondRequestitemsAgrigateBy;
                }
                // A SALES report grouped by rows only; the column grouping is sent as an empty
                // list.
                var requestOlap = new DTOs.OLAPRequest()
                {
                    ReportType = "SALES",

                    GroupByRowFields = group,
                    GroupByColFields = new List<object>(),
                    AggregateFields = agrigate,
                    Filters = new DTOs.Filters
                    {
                        OpenDateTyped = new DTOs.OpendateTyped
                        {
                            FilterType = "DateRange",
                            PeriodType = "CUSTOM",
                            From = dateFrom,
                            To = dateTo,
                            IncludeLow = true,
                            IncludeHigh = true
                        },

                    }
                };

                //request for getting report  
                var request = (HttpWebRequest)WebRequest.Create(_trnData.URL + "/resto/api/v2/reports/olap?key=" + key);
                // The report gets 60 seconds, against the 10 seconds allowed for login.
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Timeout = 60000;

                //inserting data into the request  
                var data = JsonConvert.SerializeObject(requestOlap);
                var byteArr = Encoding.ASCII.GetBytes(data);
                PluginContext.Log.Info(data);

                // The body must be written and its stream closed before GetResponse sends the
                // request.
                using (Stream dataStream = request.GetRequestStream())
                {
                    dataStream.Write(byteArr, 0, byteArr.Length);
                }
                PluginContext.Log.Info("request.GetResponse();");
                string response;
                using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    response = reader.ReadToEnd();
                }
                //logout from resto api 
                var logout = (HttpWebRequest)WebRequest.Create(_trnData.URL + "/resto/api/logout?key=" + key);
                // If this logout throws a WebException, the catch below sends a second logout and
                // rethrows, so the report already read is not returned.
                logout.Timeout = 1000;
                logout.GetResponse().Close();

                PluginContext.Log.Info("DeserializeObject (Olap)");
                // T must match the JSON the server returns for the chosen field set.
                return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(response);
            }
            catch (WebException ex)
            {
                PluginContext.Log.Error("WebException", ex);
                // The same logout is sent on failure; if it throws too, it is only logged and the
                // original exception goes on with its stack trace.
                var logout = (HttpWebRequest)WebRequest.Create(_trnData.URL + "/resto/api/logout?key=" + key);
                try
                {
                    logout.GetResponse().Close();
                }
                catch (WebException logoutEx)
                {
                    PluginContext.Log.Error("WebException on logout", logoutEx);
                }
                throw;
            }
        }

        /// <summary>  
        /// GetKey method is for generating key from resto api  
        /// </summary>  
        private static string GetKey()
        {
            // Login is a GET with the login and hashed password in the query string; the reply
            // body is the key itself, returned unparsed.
            try
            {
                //request to generate key  
                var request = (HttpWebRequest)WebRequest.Create(_trnData.URL + "/resto/api/auth?login=" + _trnData.login + "&pass=" + Sha1(_trnData.password));
                request.Method = "GET";
                request.Timeout = 10000;

                //get response  
                string response;
                using (var reader = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    response = reader.ReadToEnd();
                }
                PluginContext.Log.Info("Token received");
                return response;
            }
            catch (WebException exp)
            {
                // The exception is logged and rethrown, so GetReport stops before any report
                // request.
                PluginContext.Log.Error($"Error in GetKey logic {exp}");

                throw;
            }
        }

        /// <summary>  
        /// Encription of password into SHA1  
        /// </summary>  
        /// <param name="password">plain password</param>  
        private static string Sha1(string password)
        {
            try
            {
                using (var sha1 = SHA1.Create())
                {
                    var bytes = Encoding.UTF8.GetBytes(password);

                    // BitConverter writes dash-separated uppercase hex pairs such as 0A-1B;
                    // dropping dashes and lowercasing yields 0a1b, so a SHA1 hash becomes 40
                    // lowercase hex characters.
                    return BitConverter.ToString(sha1.ComputeHash(bytes)).Replace("-", string.Empty).ToLower();
                }
            }
            catch (Exception exp)
            {
                PluginContext.Log.Error($"Error in Sha1 Encoding logic {exp}");
                // On failure null is returned, and concatenation then leaves the pass value empty
                // in the login URL.
                return null;
            }
        }
    }
}
