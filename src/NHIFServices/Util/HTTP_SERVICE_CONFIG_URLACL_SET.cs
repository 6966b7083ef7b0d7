using System.Runtime.InteropServices;

namespace NHIFServices.Util
{
    /// <summary>
    /// Represents the HTTP_SERVICE_CONFIG_URLACL_SET structure, which contains URL ACL setting information for a single URL.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct HTTP_SERVICE_CONFIG_URLACL_SET
    {
        /// <summary>
        /// The URL for which to set URL ACL information.
        /// </summary>
        public HTTP_SERVICE_CONFIG_URLACL_KEY KeyDesc;
        /// <summary>
        /// The URL ACL information to set for the URL.
        /// </summary>
        public HTTP_SERVICE_CONFIG_URLACL_PARAM ParamDesc;
    }
}
