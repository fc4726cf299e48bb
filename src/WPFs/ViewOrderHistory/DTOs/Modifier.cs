/*
 * One modifier of an order; OrderHistoryWindow prices it by ModifierId times ModifierAmountInt.
 */
using System;

namespace LormeDor.Plugins.Front.Dravaren.WPFs.ViewOrderHistory.DTOs
{
    public class Modifier
    {
        public Guid ModifierId { get; set; }

        public string ModifierName { get; set; }

        public string ModifierSize { get; set; }

        public decimal ModifierAmountInt { get; set; }
    }
}
