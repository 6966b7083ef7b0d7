/*
 * Wraps the native HTTP Server API configuration calls that list and add URL reservations. Both
 * public methods initialise the API in configuration mode and work on unmanaged copies of the
 * native structures that the structs and enums here lay out. They terminate the API in finally
 * blocks, so each call stands alone and the caller needs no setup. Native error codes become
 * Win32Exception through Check. Program calls QueryHttpNamespaceAcls to test for an existing
 * reservation before it calls SetHttpNamespaceAcl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using NHIFServices.AccessControl;

namespace NHIFServices.Util
{
    /// <summary>
    /// Requested API version, passed by value to HttpInitialize; version 1.0 is used.
    /// </summary>
    internal struct HTTPAPI_VERSION
    {
        public ushort HttpApiMajorVersion;
        public ushort HttpApiMinorVersion;
    }

    /// <summary>
    /// Member order sets the native numeric values starting at 0, so the members must not be
    /// reordered; only UrlAclInfo is used here.
    /// </summary>
    internal enum HTTP_SERVICE_CONFIG_ID
    {
        HttpServiceConfigIPListenList,
        HttpServiceConfigSSLCertInfo,
        HttpServiceConfigUrlAclInfo,
        HttpServiceConfigTimeout,
        HttpServiceConfigMax
    };

    /// <summary>
    /// The values also follow member order; QueryNext together with a token enumerates the entries
    /// one at a time.
    /// </summary>
    internal enum HTTP_SERVICE_CONFIG_QUERY_TYPE
    {
        HttpServiceConfigQueryExact,
        HttpServiceConfigQueryNext,
        HttpServiceConfigQueryMax
    };

    /// <summary>
    /// These layouts mirror the native URL ACL structures; the strings are marshalled as pointers
    /// to wide strings, and the parameter holds SDDL text.
    /// </summary>
    internal struct HTTP_SERVICE_CONFIG_URLACL_KEY
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pUrlPrefix; //case insensitive
    };
    internal struct HTTP_SERVICE_CONFIG_URLACL_PARAM
    {
        [MarshalAs(UnmanagedType.LPWStr)]
        public string pStringSecurityDescriptor;
    };
    internal struct HTTP_SERVICE_CONFIG_URLACL_QUERY
    {
        public HTTP_SERVICE_CONFIG_QUERY_TYPE QueryDesc;
        public HTTP_SERVICE_CONFIG_URLACL_KEY KeyDesc;
        /// <summary>
        /// Zero-based index of the entry that the enumeration should return.
        /// </summary>
        public UInt32 dwToken;
    }

    /// <summary>
    /// URL reservations (URL ACLs) of the Windows HTTP Server API.
    /// </summary>
    internal class HttpApi
    {
        /// <summary>
        /// Flag for configuration mode; HttpTerminate must be given the same value.
        /// </summary>
        private const uint HTTP_INITIALIZE_CONFIG = 0x00000002;
        private const uint NO_ERROR = 0;
        private const uint ERROR_INSUFFICIENT_BUFFER = 122;
        private const uint ERROR_NO_MORE_ITEMS = 259;
        private static readonly HTTPAPI_VERSION HttpApiVersion = new HTTPAPI_VERSION { HttpApiMajorVersion = 1, HttpApiMinorVersion = 0 };

        [DllImport("httpapi.dll", SetLastError = true)]
        private static extern uint HttpInitialize(HTTPAPI_VERSION Version, uint Flags, IntPtr pReserved);

        [DllImport("httpapi.dll", SetLastError = true)]
        private static extern uint HttpQueryServiceConfiguration(IntPtr ServiceIntPtr, HTTP_SERVICE_CONFIG_ID ConfigId,
            IntPtr pInputConfigInfo, int InputConfigInfoLength, IntPtr pOutputConfigInfo, int OutputConfigInfoLength,
            out int pReturnLength, IntPtr pOverlapped);

        [DllImport("httpapi.dll", SetLastError = true)]
        private static extern uint HttpSetServiceConfiguration(IntPtr ServiceIntPtr, HTTP_SERVICE_CONFIG_ID ConfigId,
            IntPtr pConfigInformation, int ConfigInformationLength, IntPtr pOverlapped);

        [DllImport("httpapi.dll", SetLastError = true)]
        private static extern uint HttpTerminate(uint Flags, IntPtr pReserved);

        /// <summary>
        /// Any nonzero status becomes a Win32Exception carrying that code, with the system message
        /// for it.
        /// </summary>
        private static void Check(uint error)
        {
            if (error != NO_ERROR)
            {
                throw new Win32Exception((int)error);
            }
        }

        public Dictionary<string, SecurityDescriptor> QueryHttpNamespaceAcls()
        {
            Dictionary<string, SecurityDescriptor> acls = new Dictionary<string, SecurityDescriptor>();
            Check(HttpInitialize(HttpApiVersion, HTTP_INITIALIZE_CONFIG, IntPtr.Zero));
            try
            {
                HTTP_SERVICE_CONFIG_URLACL_QUERY query = new HTTP_SERVICE_CONFIG_URLACL_QUERY();
                query.QueryDesc = HTTP_SERVICE_CONFIG_QUERY_TYPE.HttpServiceConfigQueryNext;
                // A single unmanaged query buffer is reused for every token and freed in the
                // finally block.
                IntPtr pQuery = Marshal.AllocHGlobal(Marshal.SizeOf(query));
                try
                {
                    // Each pass writes the query with the current token and calls the API twice.
                    // The first call has no output buffer and only reports the needed size through
                    // ERROR_INSUFFICIENT_BUFFER. ERROR_NO_MORE_ITEMS ends the loop and returns
                    // what was collected, so an empty dictionary means there are no reservations.
                    for (query.dwToken = 0; ; query.dwToken++)
                    {
                        Marshal.StructureToPtr(query, pQuery, false);
                        int size = 0;
                        uint error = HttpQueryServiceConfiguration(IntPtr.Zero, HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo,
                            pQuery, Marshal.SizeOf(query), IntPtr.Zero, 0, out size, IntPtr.Zero);
                        if (error == ERROR_NO_MORE_ITEMS)
                        {
                            return acls;
                        }
                        if (error != ERROR_INSUFFICIENT_BUFFER)
                        {
                            Check(error);
                        }
                        IntPtr pSet = Marshal.AllocHGlobal(size);
                        try
                        {
                            Check(HttpQueryServiceConfiguration(IntPtr.Zero, HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo,
                                pQuery, Marshal.SizeOf(query), pSet, size, out size, IntPtr.Zero));
                            // PtrToStructure copies the strings into managed memory, so pSet can
                            // be freed afterwards; if a prefix comes back twice, the later entry
                            // overwrites the earlier one.
                            HTTP_SERVICE_CONFIG_URLACL_SET set = (HTTP_SERVICE_CONFIG_URLACL_SET)Marshal.PtrToStructure(pSet, typeof(HTTP_SERVICE_CONFIG_URLACL_SET));
                            acls[set.KeyDesc.pUrlPrefix] = new SecurityDescriptor(set.ParamDesc.pStringSecurityDescriptor);
                        }
                        finally
                        {
                            Marshal.FreeHGlobal(pSet);
                        }
                    }
                }
                finally
                {
                    Marshal.FreeHGlobal(pQuery);
                }
            }
            finally
            {
                // Its status is not checked, so a failure to terminate cannot replace an exception
                // thrown in the body.
                HttpTerminate(HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
            }
        }

        public void SetHttpNamespaceAcl(string url, SecurityDescriptor sd)
        {
            HTTP_SERVICE_CONFIG_URLACL_SET set = new HTTP_SERVICE_CONFIG_URLACL_SET();
            set.KeyDesc.pUrlPrefix = url;
            // The descriptor is turned into its string form for the native parameter.
            set.ParamDesc.pStringSecurityDescriptor = sd.ToString();
            Check(HttpInitialize(HttpApiVersion, HTTP_INITIALIZE_CONFIG, IntPtr.Zero));
            IntPtr pSet = Marshal.AllocHGlobal(Marshal.SizeOf(set));
            try
            {
                // StructureToPtr allocates unmanaged copies of both strings; DestroyStructure in
                // the finally block frees them before the block itself is freed.
                Marshal.StructureToPtr(set, pSet, false);
                // If the prefix is already reserved, the native call fails and Check throws.
                Check(HttpSetServiceConfiguration(IntPtr.Zero, HTTP_SERVICE_CONFIG_ID.HttpServiceConfigUrlAclInfo,
                    pSet, Marshal.SizeOf(set), IntPtr.Zero));
            }
            finally
            {
                Marshal.DestroyStructure(pSet, typeof(HTTP_SERVICE_CONFIG_URLACL_SET));
                Marshal.FreeHGlobal(pSet);
                HttpTerminate(HTTP_INITIALIZE_CONFIG, IntPtr.Zero);
            }
        }
    }
}
