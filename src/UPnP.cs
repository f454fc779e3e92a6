/*
 * UPnP adds or removes a TCP port mapping on the router through the Windows NATUPnP COM library.
 * It maps the same external and internal port to this machine's address. Both methods pick the
 * host's address the same way and look for an existing mapping with matching fields. They only add
 * a mapping when none matches, and only remove one when a match exists. They return 0 on success
 * and -1 on any exception.
 */
using System;
using System.Collections.Generic;
using NATUPNPLib;

namespace WinnyProtocolAnalyzer
{
    static class UPnP
    {
        private const string Description = "Winny Protocol Analyzer";

        public static int AddPortMapping(int Port)
        {
            try
            {
                // StaticPortMappingCollection can be null when no UPnP gateway answers.
                // Enumerating it then throws, and the catch returns -1.
                UPnPNAT nat = new UPnPNAT();
                IStaticPortMappingCollection mappings = nat.StaticPortMappingCollection;

                string @internal = "";
                System.Net.IPHostEntry hostEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                // Every non-IPv6 address overwrites the last, so the last such entry in DNS order
                // becomes the internal client. On a host with several adapters, that may not be
                // the one the router sees.
                foreach (System.Net.IPAddress ipAddress in hostEntry.AddressList)
                {
                    if (ipAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6)
                    {
                        @internal = ipAddress.ToString();
                    }
                }

                bool exists = false;
                foreach (IStaticPortMapping item in mappings)
                {
                    // A mapping counts as ours only if ports, client, description and protocol all
                    // match. A mapping on the same port with other fields is not a match, so Add
                    // is still tried and may throw, giving -1.
                    if (item.ExternalPort == Port && item.InternalPort == Port && item.InternalClient == @internal && item.Description == "Winny Protocol Analyzer (TCP)" && item.Protocol == "TCP")
                    {
                        exists = true;
                    }
                }
                if (!exists)
                {
                    // The mapping is created enabled, with external and internal port equal.
                    mappings.Add(Port, "TCP", Port, @internal, true, "Winny Protocol Analyzer (TCP)");
                }

                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }
        public static int RemovePortMapping(int Port)
        {
            try
            {
                UPnPNAT nat = new UPnPNAT();
                IStaticPortMappingCollection mappings = nat.StaticPortMappingCollection;

                string @internal = "";

                System.Net.IPHostEntry hostEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                foreach (System.Net.IPAddress ipAddress in hostEntry.AddressList)
                {
                    if (ipAddress.AddressFamily != System.Net.Sockets.AddressFamily.InterNetworkV6)
                    {
                        @internal = ipAddress.ToString();
                    }
                }
                bool exists = false;
                foreach (IStaticPortMapping item in mappings)
                {
                    if (item.ExternalPort == Port && item.InternalPort == Port && item.InternalClient == @internal && item.Description == "Winny Protocol Analyzer (TCP)" && item.Protocol == "TCP")
                    {
                        exists = true;
                    }
                }
                if (exists)
                {
                    // Removal is keyed only by external port and protocol; the full-field match
                    // above decides whether to try it.
                    mappings.Remove(Port, "TCP");
                }
                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
