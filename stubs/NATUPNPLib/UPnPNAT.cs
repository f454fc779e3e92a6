// Stand-in for Windows' NAT UPnP COM library and the router behind it, which can't be had here.
// The router's table of static port mappings lives in this process and is shared by every
// UPnPNAT; each mapping added or removed is printed as one line, as a router's log would.
namespace NATUPNPLib
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Nothing calls the dynamic mappings; the type is named by IUPnPNAT only.
    /// </summary>
    public interface IDynamicPortMappingCollection
    {
    }

    public class UPnPNAT : IUPnPNAT
    {
        private static readonly StaticPortMappingCollection table = new StaticPortMappingCollection();

        public IStaticPortMappingCollection StaticPortMappingCollection { get { return table; } }
        public IDynamicPortMappingCollection DynamicPortMappingCollection { get { return null; } }
        public INATEventManager NATEventManager { get { return null; } }
    }

    internal class StaticPortMappingCollection : IStaticPortMappingCollection
    {
        private readonly List<StaticPortMapping> mappings = new List<StaticPortMapping>();

        public IEnumerator GetEnumerator()
        {
            lock (mappings) { return mappings.ToArray().GetEnumerator(); }
        }

        public IStaticPortMapping this[int lExternalPort, string bstrProtocol]
        {
            get { lock (mappings) { return mappings.Find(m => m.ExternalPort == lExternalPort && m.Protocol == bstrProtocol); } }
        }

        public int Count { get { lock (mappings) { return mappings.Count; } } }

        public void Remove(int lExternalPort, string bstrProtocol)
        {
            lock (mappings)
            {
                if (mappings.RemoveAll(m => m.ExternalPort == lExternalPort && m.Protocol == bstrProtocol) > 0)
                {
                    Console.WriteLine("UPnP: removed {0} {1}", bstrProtocol, lExternalPort);
                }
            }
        }

        public IStaticPortMapping Add(int lExternalPort, string bstrProtocol, int lInternalPort, string bstrInternalClient, bool bEnabled, string bstrDescription)
        {
            StaticPortMapping mapping = new StaticPortMapping
            {
                ExternalPort = lExternalPort, Protocol = bstrProtocol, InternalPort = lInternalPort,
                InternalClient = bstrInternalClient, Enabled = bEnabled, Description = bstrDescription
            };
            lock (mappings) { mappings.Add(mapping); }
            Console.WriteLine("UPnP: added {0} {1} -> {2}:{3} ({4})", bstrProtocol, lExternalPort, bstrInternalClient, lInternalPort, bstrDescription);
            return mapping;
        }
    }

    internal class StaticPortMapping : IStaticPortMapping
    {
        public string ExternalIPAddress { get { return ""; } }
        public int ExternalPort { get; set; }
        public int InternalPort { get; set; }
        public string Protocol { get; set; }
        public string InternalClient { get; set; }
        public bool Enabled { get; set; }
        public string Description { get; set; }
        public void EditInternalClient(string bstrInternalClient) { }
        public void Enable(bool vb) { }
        public void EditDescription(string bstrDescription) { }
        public void EditInternalPort(int lInternalPort) { }
    }
}
