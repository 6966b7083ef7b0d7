using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Security;
using Sys = System.Security.AccessControl;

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

    [Flags]
    public enum AceRights : uint
    {
        GenericAll = 0x10000000,
        GenericExecute = 0x20000000,
        GenericWrite = 0x40000000,
        GenericRead = 0x80000000
    }

    internal enum SID_NAME_USE
    {
        SidTypeUser = 1,
        SidTypeGroup,
        SidTypeDomain,
        SidTypeAlias,
        SidTypeWellKnownGroup,
        SidTypeDeletedAccount,
        SidTypeInvalid,
        SidTypeUnknown,
        SidTypeComputer
    }

    internal struct LSA_UNICODE_STRING
    {
        public UInt16 Length;
        public UInt16 MaximumLength;
        public IntPtr Buffer;
    };

    public class SecurityIdentity
    {
        internal readonly SecurityIdentifier Sid;

        internal SecurityIdentity(SecurityIdentifier sid)
        {
            Sid = sid;
        }

        public static SecurityIdentity SecurityIdentityFromName(string name)
        {
            return new SecurityIdentity((SecurityIdentifier)new NTAccount(name).Translate(typeof(SecurityIdentifier)));
        }
    }

    public class AccessControlEntry
    {
        public AccessControlEntry(SecurityIdentity identity)
        {
            Identity = identity;
        }

        public SecurityIdentity Identity { get; private set; }
        public AceType AceType { get; set; }
        public AceRights Rights { get; set; }
    }

    public class AccessControlList : List<AccessControlEntry>
    {
    }

    /// <summary>
    /// A security descriptor with a DACL, read from and written as SDDL text.
    /// </summary>
    public class SecurityDescriptor
    {
        public AccessControlList DACL { get; set; }

        public SecurityDescriptor()
        {
        }

        internal SecurityDescriptor(string sddl)
        {
            DACL = new AccessControlList();
            foreach (Sys.KnownAce ace in new Sys.RawSecurityDescriptor(sddl).DiscretionaryAcl)
            {
                DACL.Add(new AccessControlEntry(new SecurityIdentity(ace.SecurityIdentifier))
                {
                    AceType = (AceType)ace.AceType,
                    Rights = (AceRights)ace.AccessMask
                });
            }
        }

        /// <summary>
        /// The SDDL form, e.g. "D:(A;;GAGRGWGX;;;S-1-1-0)".
        /// </summary>
        public override string ToString()
        {
            Sys.RawAcl dacl = new Sys.RawAcl(Sys.GenericAcl.AclRevision, DACL.Count);
            foreach (AccessControlEntry ace in DACL)
            {
                dacl.InsertAce(dacl.Count, new Sys.CommonAce(Sys.AceFlags.None, (Sys.AceQualifier)ace.AceType,
                    unchecked((int)ace.Rights), ace.Identity.Sid, false, null));
            }
            return new Sys.RawSecurityDescriptor(Sys.ControlFlags.DiscretionaryAclPresent, null, null, null, dacl)
                .GetSddlForm(Sys.AccessControlSections.Access);
        }
    }
}
