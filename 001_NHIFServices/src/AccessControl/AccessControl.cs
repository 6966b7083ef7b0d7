using System;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Security;

namespace NHIFServices.AccessControl
{
    [Flags]
    public enum AceFlags
    {
        None = 0,
        ContainerInherit = 1,
        ObjectInherit = 2,
        NoPropogate = 4,
        InheritOnly = 8,
        Inherited = 16,
        AuditSuccess = 32,
        AuditFailure = 64
    }

    public enum AceType
    {
        AccessAllowed = 0,
        AccessDenied = 1,
        ObjectAccessAllowed = 2,
        ObjectAccessDenied = 3,
        Audit = 4,
        Alarm = 5,
        ObjectAudit = 6,
        ObjectAlarm = 7
    }

    [Flags]
    public enum AclFlags
    {
        None = 0,
        Protected = 1,
        MustInherit = 2,
        Inherited = 4
    }

    [Flags]
    internal enum LocalAllocFlags
    {
        Fixed = 0x0000,
        Moveable = 0x0020,
        ZeroInit = 0x0040
    }

    internal struct LSA_OBJECT_ATTRIBUTES
    {
        public UInt32 Length;
        public IntPtr RootDirectory;
        public IntPtr ObjectName;
        public UInt32 Attributes;
        public IntPtr SecurityDescriptor;
        public IntPtr SecurityQualityOfService;
    };

    internal struct LSA_TRUST_INFORMATION
    {
        public LSA_UNICODE_STRING Name;
        public IntPtr Sid;
    };
    internal struct LSA_REFERENCED_DOMAIN_LIST
    {
        public UInt32 Entries;
        public IntPtr Domains;
    };
    internal struct LSA_TRANSLATED_SID2
    {
        public SID_NAME_USE Use;
        public IntPtr Sid;
        public Int32 DomainIndex;
        public UInt32 Flags;
    };
}
