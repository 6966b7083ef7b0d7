/*
 * Supplies a SOAP envelope to sign and its SOAPAction header value.
 */
using System.Xml;
namespace NHIFServices
{
    public interface PISRequest
    {
        XmlDocument GetRequest();
        string SOAPAction { get; }
    }
}
