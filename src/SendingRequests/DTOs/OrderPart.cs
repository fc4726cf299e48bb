/*
 * Snapshot of an order's id, status, number and tables, which PartialOrderNotification stores and
 * compares against.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization.Sections;

namespace LormeDor.Plugins.Front.Dravaren.SendingRequests.DTOs
{

    class OrderPart
    {
        public Guid Id { get; set; }
        public OrderStatus Status { get; set; }
        public int Number { get; set; }
        public List<ITable> Tables { get; set; }
    }
}
