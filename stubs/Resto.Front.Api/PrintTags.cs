// Stand-in for the terminal's print markup tags (Resto.Framework.Common.Print.Tags.Xml): each tag is
// an XElement of the printed document.
using System.Xml.Linq;

namespace Resto.Framework.Common.Print.Tags.Xml
{
    public class Center : XElement
    {
        public Center(params object[] content) : base("center", content) { }
    }

    public class F0 : XElement
    {
        public F0(params object[] content) : base("f0", content) { }
    }

    public class F1 : XElement
    {
        public F1(params object[] content) : base("f1", content) { }
    }

    public class F2 : XElement
    {
        public F2(params object[] content) : base("f2", content) { }
    }

    public class QRCode : XElement
    {
        public QRCode(string data) : base("qrcode", data) { }
    }
}
