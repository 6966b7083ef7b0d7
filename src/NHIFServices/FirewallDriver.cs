using log4net;
using NetFwTypeLib;
using System;
using System.Runtime.InteropServices;

namespace NHIFServices
{
    public class FirewallDriver
    {
        public static readonly ILog logger = LogManager.GetLogger(typeof(FirewallDriver));

        /// <summary>
        /// Ensures that the port is open for the current, domain and standard firewall profiles.
        /// </summary>
        public static void EnsureFirewallIsOpen(int Port)
        {
            try
            {
                if (!IsOpened(Port, NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_CURRENT) ||
                    !IsOpened(Port, NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_DOMAIN) ||
                    !IsOpened(Port, NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_STANDARD))
                {
                    Open(Port, NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_CURRENT);
                    Open(Port, NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_DOMAIN);
                    Open(Port, NET_FW_PROFILE_TYPE_.NET_FW_PROFILE_STANDARD);
                }
            }
            catch (COMException ex)
            {
                logger.Error("EnsureFirewallIsOpen: COM Exception openning firewall: ", ex);
            }
            catch (Exception ex)
            {
                logger.Error("EnsureFirewallIsOpen: General Exception openning firewall: ", ex);
            }
        }

        /// <summary>
        /// Determines whether the port is opened for the given profile.
        /// </summary>
        public static bool IsOpened(int Port, NET_FW_PROFILE_TYPE_ profileType)
        {
            bool bOpen = false;

            Type typeFwMgr = Type.GetTypeFromProgID("HNetCfg.FwMgr", false);
            INetFwMgr fwMgr = (INetFwMgr)Activator.CreateInstance(typeFwMgr);

            INetFwProfile profile = fwMgr.LocalPolicy.GetProfileByType(profileType);

            if (!profile.FirewallEnabled)
            {
                bOpen = true;
            }
            else
            {
                INetFwOpenPorts portCollection = profile.GloballyOpenPorts;
                foreach (INetFwOpenPort portIter in portCollection)
                {
                    if (portIter.Port == Port)
                    {
                        if (portIter.Enabled == false)
                        {
                            portIter.Enabled = true;
                        }
                        bOpen = true;
                        break;
                    }
                }
            }

            return bOpen;
        }

        public static void Open(int Port, NET_FW_PROFILE_TYPE_ profileType)
        {
            Type typeFwMgr = Type.GetTypeFromProgID("HNetCfg.FwMgr", false);
            INetFwMgr fwMgr = (INetFwMgr)Activator.CreateInstance(typeFwMgr);

            INetFwProfile profile = fwMgr.LocalPolicy.GetProfileByType(profileType);

            Type typeOpenPort = Type.GetTypeFromProgID("HNetCfg.FwOpenPort", false);
            INetFwOpenPort openPort = (INetFwOpenPort)Activator.CreateInstance(typeOpenPort);

            openPort.Port = Port;
            openPort.Name = "FenreZoPisNHIFHelper";
            openPort.Enabled = true;

            INetFwOpenPorts portCollection = profile.GloballyOpenPorts;
            portCollection.Add(openPort);
        }
    }
}
