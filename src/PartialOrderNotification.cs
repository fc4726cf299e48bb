/*
 * Keeps the last known id, status, number and tables of each order in one shared dictionary keyed
 * by order id, and reports changes. GetInstance lazily creates the single instance that callers
 * share, and AddOrUpdate compares each incoming order with its stored snapshot. A new order or a
 * changed status stores a fresh snapshot and, when send is true, passes it to
 * EntityChangedRequestSender.TableStatusChanged. A change of tables alone sends a
 * TableStatusChange request through the WebSocketClient instance instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LormeDor.Plugins.Front.Dravaren.SendingRequests.DTOs;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace LormeDor.Plugins.Front.Dravaren.SendingRequests
{
    class PartialOrderNotification
    {
        /// <summary>
        /// Stays null until the first GetInstance call creates the instance.
        /// </summary>
        private static PartialOrderNotification _instance { get; set; }

        private PartialOrderNotification()
        {
            OrderCollection = new Dictionary<Guid, OrderPart>();
        }

        /// <summary>
        /// Later calls return the same object, so every caller reads and writes one
        /// OrderCollection.
        /// </summary>
        public static PartialOrderNotification GetInstance()
        {
            if (_instance == null)
            {
                PluginContext.Log.Info("PartialReserveNotification Instance constructed");
                _instance = new PartialOrderNotification();
            }
            return _instance;
        }

        public Dictionary<Guid, OrderPart> OrderCollection { get; set; }

        /// <summary>
        /// The send flag governs only the status and new-order paths; the table-change path sends
        /// its request whatever send is.
        /// </summary>
        public void AddOrUpdate(IOrder orderFromIiko, bool send = true)
        {
            if (OrderCollection.TryGetValue(orderFromIiko.Id, out var orderPart))
            {
                if (orderFromIiko.Id != orderPart.Id || orderFromIiko.Status != orderPart.Status)
                {

                    PluginContext.Log.Info($"Order info: Status {orderFromIiko.Status}");

                    var newNoteInfo = new OrderPart()
                    {
                        Id = orderFromIiko.Id,
                        Status = orderFromIiko.Status,
                        Tables = orderFromIiko.Tables.ToList(),
                        Number = orderFromIiko.Number
                    };

                    // Remove comes before Add because Dictionary.Add throws on an existing key. If
                    // the send below throws, the entry stays removed and the next call treats the
                    // order as new.
                    OrderCollection.Remove(orderFromIiko.Id);

                    if (send)
                    {
                        EntityChangedRequestSender.TableStatusChanged(newNoteInfo);

                    }


                    OrderCollection.Add(orderFromIiko.Id, newNoteInfo);
                }
                else if (!orderFromIiko.Tables.ToList().SequenceEqual(orderPart.Tables))
                {
                    // Old tables go first as free, then current ones as busy. Moving from A to B
                    // sends A free, then B busy, and a table in both lists appears twice, free
                    // then busy.
                    var tableList = new List<TableStatusInfo>();

                    foreach (var table in orderPart.Tables)
                    {
                        tableList.Add(new TableStatusInfo()
                        {
                            guid = table.Id.ToString(),
                            status = "free",
                            openTime = orderFromIiko.OpenTime.ToString("yyyy-MM-ddTHH:mm:sszzzz"),
                            orderNumber = orderFromIiko.Number.ToString()
                        });
                    }

                    foreach (var table in orderFromIiko.Tables)
                    {
                        tableList.Add(new TableStatusInfo()
                        {
                            guid = table.Id.ToString(),
                            status = "busy",
                            openTime = orderFromIiko.OpenTime.ToString("yyyy-MM-ddTHH:mm:sszzzz"),
                            orderNumber = orderFromIiko.Number.ToString()
                        });
                    }

                    var response = new RpcRequestConstructor<List<TableStatusInfo>>("TableStatusChange", tableList);
                    WebSocketClient.GetInstance().SendAndLog("TableStatusChange", response.ResultRequest);

                    var newNoteInfo = new OrderPart()
                    {
                        Id = orderFromIiko.Id,
                        Status = orderFromIiko.Status,
                        Tables = orderFromIiko.Tables.ToList(),
                        Number = orderFromIiko.Number
                    };
                    // Only the tables changed, yet the whole snapshot is rebuilt and swapped in
                    // the same way as for a status change.
                    OrderCollection.Remove(orderFromIiko.Id);
                    OrderCollection.Add(orderFromIiko.Id, newNoteInfo);

                    PluginContext.Log.Info(response.ResultRequest ?? "");
                }
                else
                {
                    PluginContext.Log.Info($"order with id {orderFromIiko.Id} is not changed!");
                }
            }
            else
            {
                var newNoteInfo = new OrderPart()
                {
                    Id = orderFromIiko.Id,
                    Status = orderFromIiko.Status,
                    Tables = orderFromIiko.Tables.ToList(),
                    Number = orderFromIiko.Number
                };

                PluginContext.Log.Error("line 111");

                if (send)
                {
                    EntityChangedRequestSender.TableStatusChanged(newNoteInfo);
                }

                PluginContext.Log.Error("line 116");

                OrderCollection.Add(orderFromIiko.Id, newNoteInfo);
            }
        }
    }
}
