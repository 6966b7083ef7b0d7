using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using NHIFServices.AccessControl;
using NHIFServices.Util;
using Xunit;

namespace NHIFServices.Tests
{
    public class HttpApiTests
    {
        [Fact]
        public void ReservationIsListedWithEveryonesSddlAndCannotBeMadeTwice()
        {
            // Each run gets its own fresh temp file, and the count of 2 asserted below relies on
            // the reservations starting with none for these ports.
            Environment.SetEnvironmentVariable("HTTPAPI_URLACL_FILE", Path.GetTempFileName());
            string url = "http://+:18090/";
            HttpApi httpApi = new HttpApi();
            Assert.False(httpApi.QueryHttpNamespaceAcls().ContainsKey(url));

            // as Main builds it
            SecurityDescriptor sd = new SecurityDescriptor();
            sd.DACL = new AccessControlList();
            AccessControlEntry ace = new AccessControlEntry(SecurityIdentity.SecurityIdentityFromName("Everyone"));
            ace.AceType = AceType.AccessAllowed;
            ace.Rights = AceRights.GenericAll | AceRights.GenericRead | AceRights.GenericWrite | AceRights.GenericExecute;
            sd.DACL.Add(ace);
            httpApi.SetHttpNamespaceAcl(url, sd);
            httpApi.SetHttpNamespaceAcl("http://+:18091/", sd);

            Dictionary<string, SecurityDescriptor> sds = httpApi.QueryHttpNamespaceAcls();
            Assert.Equal(2, sds.Count);
            // The four rights may come in any order, and Everyone may print as the alias WD or as
            // its SID S-1-1-0.
            Assert.Matches(@"^D:\(A;;(G[AXWR]){4};;;(WD|S-1-1-0)\)$", sds[url].ToString());
            Assert.Equal(ace.Rights, sds[url].DACL[0].Rights);

            // Reserving a URL that is already reserved must fail rather than replace the entry.
            Assert.Throws<Win32Exception>(() => httpApi.SetHttpNamespaceAcl(url, sd));
        }
    }
}
