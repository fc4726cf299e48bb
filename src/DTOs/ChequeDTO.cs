using System.Collections.Generic;

namespace LormeDor.Plugins.Front.Dravaren.DTOs
{
    /// <summary>
    /// Layout of ChequeContent.json: the text lines printed before and after the QR code.
    /// </summary>
    public class ChequeDTO
    {
        public List<ChequeLine> ChequeLinesBefore { get; set; }

        public List<ChequeLine> ChequeLineAfter { get; set; }
    }

    public class ChequeLine
    {
        public string Text { get; set; }

        public int FontSize { get; set; }
    }
}
