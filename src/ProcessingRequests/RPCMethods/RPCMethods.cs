/*
 * Exposes the front API as JSON-RPC methods: each method reads from or acts through
 * PluginContext.Operations, maps the result into DTO objects or lists, and returns them for the
 * JsonRpcService base to serialize. Every method except Ping shares one error pattern. An
 * EntityAlreadyInUseException, where it is caught, becomes code -32001. An existing
 * JsonRpcException is rethrown, logged first everywhere but in PayByRewards. Any other exception
 * is logged and wrapped as code -27000 carrying the exception text. PayByRewards and PayOrder
 * obtain credentials by PIN before acting, while Ping never throws and answers a plain boolean.
 */
namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.RPCMethods {
    using AustinHarris.JsonRpc;
    using LormeDor.Plugins.Front.Dravaren.Observers;
    using LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs;
    using LormeDor.Plugins.Front.Dravaren.Properties;
    using Newtonsoft.Json;
    using Resto.Front.Api;
    using Resto.Front.Api.Data.Security;
    using Resto.Front.Api.Exceptions;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Holds no fields, so the remote calls share no state and do not depend on one another's
    /// order.
    /// </summary>
    class RPCMethods : JsonRpcService {

        #region [ Methods JSON ]

        /// <summary>
        /// Возврат типов скидок.
        /// </summary>
        [JsonRpcMethod("")]
        public object GetDiscountTypes() {
            // The discount types are fetched here, but Where and Select are deferred: filtering
            // and the DiscountType projection run when the returned sequence is enumerated for
            // serialization, after this method has returned.
            try {
                // Keeps only discount types that are both active and flexible-sum; a type lacking
                // either flag is left out.
                return PluginContext.Operations.GetDiscountTypes()
                    .Where(w => w.IsActive && w.DiscountByFlexibleSum)
                    .Select(s => new DiscountType(s.Id, s.Name));
            } catch (EntityAlreadyInUseException) {
                // A front-API entity lock is reported with code -32001, inside the JSON-RPC
                // server-error range, and no exception detail.
                throw new JsonRpcException(-32001, "Entity already in use exception", null);
            } catch (JsonRpcException ex) {
                PluginContext.Log.Error($"Error in GetOrder method {ex}");
                throw ex;
            } catch (Exception ex) {
                PluginContext.Log.Error($"Error in GetOrder method {ex}");
                // Any other failure is wrapped as -27000 with the exception's full ToString text,
                // stack trace included, in the message.
                throw new JsonRpcException(-27000, $"Error in GetOrder method {ex}", null);
            }
        }

        [JsonRpcMethod]
        public object GetTerminalStatus() {
            try {
                // IsCafeSessionOpen negates "all sessions closed", so it is true when at least one
                // cafe session is open; IsMain reports whether the host terminal is the main
                // terminal.
                return new TerminalStatus {
                    IsCafeSessionOpen = !PluginContext.Operations.IsAllCafeSessionsClosed(),
                    IsMain = PluginContext.Operations.GetHostTerminalSettings().IsMainTerminal
                };
            } catch (EntityAlreadyInUseException) {
                throw new JsonRpcException(-32001, "Entity already in use exception", null);
            } catch (JsonRpcException ex) {
                PluginContext.Log.Error($"Error in GetOrder method {ex}");
                throw ex;
            } catch (Exception ex) {
                PluginContext.Log.Error($"Error in GetOrder method {ex}");
                throw new JsonRpcException(-27000, $"Error in GetOrder method {ex}", null);
            }
        }

        /// <summary>
        /// Добавляет клиента к заказу по номеру телефона
        /// </summary>
        /// <param name="guestData">Данные клиента</param>
        /// <param name="orderId">Айдишник заказа</param>
        [JsonRpcMethod]
        public object PayByRewards(GuestData guestData, Guid orderId) {
            try {
                // Credentials come from a fixed PIN and are used both for the client lookup and
                // for attaching the client to the order.
                ICredentials credentials = PluginContext.Operations.AuthenticateByPin("<PIN_CODE>");
                var client = PluginContext.Operations.TryGetClientByPhone(credentials, guestData.Phone);
                // An unknown phone number ends the call with code -27000 before the order is
                // touched; this exception passes through the JsonRpcException catch without being
                // wrapped again.
                if (client == null) {
                    string error = "Client with number '" + guestData.Phone + "' doesn't exist";
                    PluginContext.Log.Error(error);
                    throw new JsonRpcException(-27000, error, null);
                }
                var order = PluginContext.Operations.GetOrderById(orderId);
                // The order is fetched only after the client is found, and any failure from here
                // on is wrapped by the general catch as -27000.
                PluginContext.Operations.AddClientToOrder(credentials, order, client);
            } catch (JsonRpcException) {
                throw;
            } catch (Exception ex) {
                PluginContext.Log.Error($"Error in PayByRewards method {ex}");
                throw new JsonRpcException(-27000, $"Error in PayOrder method {ex}", null);
            }
            return true;
        }

        /// <summary>
        /// Возврат активных заказов и столов со статусом.
        /// </summary>
        [JsonRpcMethod]
        public List<TableStatusInfo> GetActiveTables() {
            try {
                // An order counts as open when its status comes before Closed in the enum's
                // declared order; banquet orders are left out.
                var activeOrders = PluginContext.Operations.GetOrders(false, false).Where(o => 
                    o.Status < Resto.Front.Api.Data.Orders.OrderStatus.Closed && !o.IsBanquetOrder).ToList();
                var answer = new List<TableStatusInfo>();
                foreach (var order in activeOrders) {
                    // One entry is emitted per order and table pair, so a table holding two open
                    // orders appears twice, and an order on two tables yields two entries.
                    foreach (var table in order.Tables) {
                        // status is always the literal busy, since only tables of open orders
                        // reach here; openTime is sent as ToString text, so its format follows the
                        // current culture.
                        answer.Add(new TableStatusInfo {
                            guid = table.Id.ToString(),
                            openTime = order.OpenTime.ToString(),
                            table = table.Number.ToString(),
                            status = "busy"
                        });
                    }
                }
                return answer;
            } catch (JsonRpcException ex) {
                PluginContext.Log.Error($"Error in GetActiveTables method {ex}");
                throw ex;
            } catch (Exception ex) {
                PluginContext.Log.Error($"Error in GetActiveTables method {ex}");
                throw new JsonRpcException(-27000, $"Error in GetActiveTables method {ex}", null);
            }
        }

        /// <summary>
        /// Возврат всех товаров.
        /// </summary>
        [JsonRpcMethod]
        public List<Products> GetAllProducts() {
            try {
                var products = new List<Products>();
                foreach (var item in PluginContext.Operations.GetAllProducts()) {
                    // Fields are copied one to one, with no filter on the products. Category uses
                    // ?., so a product without a category sends a null category instead of
                    // failing. The price is sent as ToString text whose format follows the current
                    // culture.
                    products.Add(new Products {
                        guid = item.Id.ToString(),
                        name = item.Name,
                        type = item.Type.ToString(),
                        measuringUnitName = item.MeasuringUnitName,
                        price = item.Price.ToString(),
                        category = item.Category?.Name.ToString(),
                        foodValueCaloricity = item.FoodValueCaloricity,
                        foodValueCarbohydrate = item.FoodValueCarbohydrate,
                        foodValueProtein = item.FoodValueProtein,
                        foodValueFat = item.FoodValueFat,
                        descriptionForeign = item.DescriptionForeign,
                        foreignName = item.ForeignName,
                        description = item.Description
                    });
                }
                return products;
            } catch (JsonRpcException ex) {
                PluginContext.Log.Error($"Error in GetAllProducts method {ex}");
                throw ex;
            } catch (Exception ex) {
                PluginContext.Log.Error($"Error in GetAllProducts method {ex}");
                throw new JsonRpcException(-27000, $"Error in GetAllProducts method {ex}", null);
            }
        }

        /// <summary>
        /// Возврат всех и секций(залов).
        /// </summary>
        [JsonRpcMethod]
        public List<Halls> GetHalls() {
            try {
                var answer = new List<Halls>();
                // Walks every terminal group and each group's restaurant sections, turning each
                // section into an id and name pair.
                foreach (var terminalGroup in PluginContext.Operations.GetTerminalsGroups()) {
                    foreach (var item in PluginContext.Operations.GetTerminalsGroupRestaurantSections(terminalGroup)) {
                        Halls hall = new Halls {
                            guid = item.Id.ToString(),
                            name = item.Name
                        };
                        // A section reached through more than one terminal group is skipped when
                        // Contains already finds an equal Halls entry in the list.
                        if (!answer.Contains(hall)) {
                            answer.Add(hall);
                        }   
                    }
                }
                return answer;
            } catch (JsonRpcException ex) {
                PluginContext.Log.Error($"Error in GetHalls method {ex}");
                throw ex;
            } catch (Exception ex) {
                PluginContext.Log.Error($"Error in GetHalls method {ex}");
                throw new JsonRpcException(-27000, $"Error in GetHalls method {ex}", null);
            }
        }

        /// <summary>
        /// Возврат всех типов платежей.
        /// </summary>
        [JsonRpcMethod]
        public object GetPayments() {
            try {
                List<Payment> payments = new List<Payment>();
                // Each payment type becomes its id, its name and its kind, with the kind sent as
                // ToString text.
                foreach (var item in PluginContext.Operations.GetPaymentTypes()) {
                    payments.Add(new Payment {
                        paymentTypeId = item.Id.ToString(),
                        name = item.Name,
                        paymentTypeKind = item.Kind.ToString()
                    });
                }
                return payments;
            } catch (JsonRpcException ex) {
                PluginContext.Log.Error($"Error in GetPayments method {ex}");
                throw ex;
            } catch (Exception ex) {
                PluginContext.Log.Error($"Error in GetPayments method {ex}");
                throw new JsonRpcException(-27000, $"Error in GetPayments method {ex}", null);
            }
        }

        /// <summary>
        /// Возврат чека с QR.
        /// </summary>
        /// <param name="tableId">Идентификатор стола.</param>
        [JsonRpcMethod]
        public static Resto.Front.Api.Data.Cheques.BillCheque GetQr(Guid? tableId, string organizationId) {
            try {
                // The QR target is the configured QrUrl followed by organizationId and tableId as
                // path segments. A null tableId interpolates as empty: base B with organization O
                // and no table gives B/O/.
                var url = $"{AppSettings.Default.QrUrl}/{organizationId}/{tableId}";
                var doc = new XElement("doc");
                
                // Only AfterFooter is filled on the new cheque; every other property keeps its
                // default. The method is static and uses no instance state.
                var answer = new Resto.Front.Api.Data.Cheques.BillCheque();

                // The QR markup from PrintingObserver.MakeQr is wrapped in a doc element, which
                // becomes the cheque's AfterFooter.
                doc.Add(PrintingObserver.MakeQr(url));
                answer.AfterFooter = doc;
                
                return answer;
            } catch (JsonRpcException ex) {
                PluginContext.Log.Error($"Error in GetQr method {ex}");
                throw ex;
            } catch (Exception ex) {
                PluginContext.Log.Error($"Error in GetQr method {ex}");
                throw new JsonRpcException(-27000, $"Error in GetQr method {ex}", null);
            }
        }

        /// <summary>
        /// Возврат всех столов.
        /// </summary>
        [JsonRpcMethod]
        public Tables[] GetTables() {
            try {
                var tables = new List<Tables>();
                foreach (var terminalGroup in PluginContext.Operations.GetTerminalsGroups()) {
                    foreach (var hall in PluginContext.Operations.GetTerminalsGroupRestaurantSections(terminalGroup))
                    {    
                        // Visits every table of every section of every terminal group; each
                        // becomes its id, its number as the name, and the owning section's id as
                        // hallGuid.
                        foreach (var table in hall.Tables) {
                            Tables buff = new Tables() { 
                                guid = table.Id.ToString(), 
                                name = table.Number.ToString(), 
                                hallGuid = hall.Id.ToString() 
                            };
                            // A table reached again through a section shared by several terminal
                            // groups is added only if Contains finds no equal Tables entry already
                            // present.
                            if (!tables.Contains(buff)) {
                                tables.Add(buff);
                            }
                        }
                    }
                }
                return tables.ToArray();
            } catch (JsonRpcException ex) {
                PluginContext.Log.Error($"Error in GetTables method {ex}");
                throw ex;
            } catch (Exception ex) {
                PluginContext.Log.Error($"Error in GetTables method {ex}");
                throw new JsonRpcException(-27000, $"Error in GetTables method {ex}", null);
            }
        }

        /// <summary>
        /// Возврат списка пользователей
        /// </summary>
        [JsonRpcMethod]
        public List<Users> GetUsers() {
            try {
                var userList = new List<Users>();
                // Each front user becomes an id and name pair, in the order GetUsers yields them.
                foreach (var user in PluginContext.Operations.GetUsers())
                    userList.Add(new Users { guid = user.Id.ToString(), name = user.Name });
                return userList;
            } catch (JsonRpcException ex) {
                PluginContext.Log.Error($"Error in GetUsers method {ex}");
                throw ex;
            } catch (Exception ex) {
                PluginContext.Log.Error($"Error in GetUsers method {ex}");
                throw new JsonRpcException(-27000, $"Error in GetPayments method {ex}", null);
            }
        }

        /// <summary>
        /// Возврат активных заказов (айдишник заказа / узел стола) .
        /// </summary>
        /// <param name="tableOrOrder">Идентификатор заказа/стола.</param>
        [JsonRpcMethod]
        public object GetOrders(string tableOrOrder) {
            try {
                List<Resto.Front.Api.Data.Orders.IOrder> orders = new List<Resto.Front.Api.Data.Orders.IOrder>();

                // The argument is first tried as an order id. Guid.Parse throws FormatException on
                // text that is not a GUID, and the general catch turns that into code -27000.
                var buff = PluginContext.Operations.TryGetOrderById(Guid.Parse(tableOrOrder));
                // A matching order counts only while its status comes before Closed; a closed
                // order's id falls through to the table search, which reads the same text as a
                // table id.
                if (buff != null && buff.Status < Resto.Front.Api.Data.Orders.OrderStatus.Closed) {
                    orders.Add(buff);
                } else {
                    // In the table search, an order qualifies only if its status is New or Bill,
                    // one of its tables has that id, and its order type is null or of Common
                    // service type. The id is parsed again inside the lambda for each table
                    // checked.
                    var activeOrders = PluginContext.Operations.GetOrders(false, false).Where(o => 
                        o.Status == Resto.Front.Api.Data.Orders.OrderStatus.New || 
                        o.Status == Resto.Front.Api.Data.Orders.OrderStatus.Bill).Where(o => 
                        o.Tables.Any(a => a.Id == Guid.Parse(tableOrOrder))).Where(o => 
                        o.OrderType == null || o.OrderType.OrderServiceType == Resto.Front.Api.Data.Organization.OrderServiceTypes.Common).ToList();
                    if (activeOrders.Any())
                        orders.AddRange(activeOrders);
                }
                
                // The orders are serialized with reference loops ignored and parsed back without a
                // target type, which gives a Json.NET token tree for the JSON-RPC layer to
                // serialize; no match yields an empty string array, sent as [].
                return orders.Count > 0 ? JsonConvert.DeserializeObject(
                                            JsonConvert.SerializeObject(orders, Formatting.Indented, 
                                                new JsonSerializerSettings() {
                                                    ReferenceLoopHandling = ReferenceLoopHandling.Ignore
                                                })) : (object) new string[0];
            } catch (EntityAlreadyInUseException) {
                throw new JsonRpcException(-32001, "Entity already in use exception", null);
            } catch (JsonRpcException ex) {
                PluginContext.Log.Error($"Error in GetOrder method {ex}");
                throw;
            } catch (Exception ex) {
                PluginContext.Log.Error($"Error in GetOrder method {ex}");
                throw new JsonRpcException(-27000, $"Error in GetOrder method {ex}", null);
            }
        }

        /// <summary>
        /// Оплата заказа
        /// </summary>
        /// <param name="tableOrOrder">Идентификатор стола/заказа.</param>
        [JsonRpcMethod]
        public object PayOrder(Guid tableOrOrder, List<PaymentItem> payments, Tip tips = null, List<Surcharge> surcharges = null) {
            try {
                bool answer = false;
				// Credentials from a fixed PIN are handed to Helpers.PayOrder together with the
				// payments, the optional tips and the optional surcharges.
				ICredentials credentials = PluginContext.Operations.AuthenticateByPin("<PIN_CODE>");

                // The argument is first matched as an order id. A found order is paid whatever its
                // status, and the result is wrapped in RpcResult even when it is false.
                var order = PluginContext.Operations.TryGetOrderById(tableOrOrder);
                if (order != null) {
                    answer = Helpers.PayOrder(order.Id, credentials, payments, tips, surcharges);
                    return new RpcResult<bool>(answer);
                }
                else {
                    // Otherwise the argument is taken as a table id and searched among non-banquet
                    // orders whose status comes before Closed.
                    var activeOrders = PluginContext.Operations.GetOrders(false, false).Where(o => 
                        o.Status < Resto.Front.Api.Data.Orders.OrderStatus.Closed && !o.IsBanquetOrder).ToList();
                    // The payments are for one order: the first open order on the table is paid.
                    foreach (var item in activeOrders) {
                        if (item.Tables.FirstOrDefault(rce => rce.Id == tableOrOrder) != null) {
                            answer = Helpers.PayOrder(item.Id, credentials, payments, tips, surcharges);
                            break;
                        }
                    }
                }
                // On the table path, success returns RpcResult true, while no matching table or a
                // failed payment returns a bare false, so callers can receive two result shapes.
                if (answer)
                    return new RpcResult<bool>(answer);
                return false;
            } catch (JsonRpcException ex) {
                PluginContext.Log.Error($"Error in PayOrder method {ex}");
                throw;
            } catch (Exception ex) {
                PluginContext.Log.Error($"Error in PayOrder method {ex}");
                throw new JsonRpcException(-27000, $"Error in PayOrder method {ex}", null);
            }
        }

        /// <summary>
        /// Пинг.
        /// </summary>
        /// <param name="message">Сообщение.</param>
        [JsonRpcMethod]
        public bool Ping(string message) {
            try {
				// Returns true only for a non-null message containing testConnection as a
				// case-sensitive substring: xtestConnectionx passes, TestConnection does not.
				if (message != null) {
					if (message.Contains("testConnection")) {
						return true;
					}
					PluginContext.Log.Error($"PongMethode - message incorrect");
					return false;
				}
				PluginContext.Log.Error($"PongMethode - Empty message");
				return false;
			} catch (Exception ex) {
                PluginContext.Log.Error($"Ошибка PongMethode{ex}");
                return false;
            }
        }
        #endregion
    }
}
