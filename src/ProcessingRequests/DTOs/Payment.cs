/*
 * Payment type description with its kind, name and id, all held as strings; the class is marked
 * Serializable.
 */
using System;

namespace LormeDor.Plugins.Front.Dravaren.ProcessingRequests.DTOs
{
    [Serializable]
    public class Payment
    {
        public string paymentTypeKind { get; set; }

        public string name { get; set; }

        public string paymentTypeId { get; set; }
    }
}
