/*
 * One dish of an order, with its id, name, size, amount and assigned modifiers; OrderHistoryWindow
 * prices it by DishId times DishAmountInt.
 */
using System;
using System.Collections.Generic;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory.DTOs
{
    public class Item
    {
        public Guid DishId { get; set; }

        public string DishName { get; set; }

        public string DishSize { get; set; }

        public decimal DishAmountInt { get; set; }

        public List<Modifier> AssignedModifier { get; set; }
    }
}
