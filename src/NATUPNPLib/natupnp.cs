/*
 * COM interop declarations for the Windows UPnP NAT API. IUPnPNAT is the entry object: it hands
 * out the static and dynamic port-mapping collections and the event manager. Static mappings are
 * listed, looked up, added and removed through IStaticPortMappingCollection, and each returned
 * IStaticPortMapping exposes the mapping's settings plus methods to edit them. Every member is
 * InternalCall with a Runtime code type, so the COM runtime supplies its body. Because these
 * ComImport interfaces are dual, the order of declared members and their DispIds must match the
 * type library's layout, and reordering them would send calls to the wrong slots.
 */
namespace NATUPNPLib
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.CustomMarshalers;
    using System.Security;

    /// <summary>
    /// A dynamic mapping. It has the same kinds of fields as a static one, plus a remote host and a
    /// lease duration that RenewLease can extend.
    /// </summary>
    [ComImport, Guid("4FC80282-23B6-4378-9A27-CD8F17C9400C"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IDynamicPortMapping
    {
        /// <summary>
        /// Properties are get-only. Changes go through the Edit, Enable and RenewLease methods.
        /// </summary>
        [DispId(1)]
        string ExternalIPAddress { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(2)]
        string RemoteHost { [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(3)]
        int ExternalPort { [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

        [DispId(4)]
        string Protocol { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(4)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(5)]
        int InternalPort { [DispId(5), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

        [DispId(6)]
        string InternalClient { [DispId(6), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(7)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(7)] get; }

        [DispId(8)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(8)] [return: MarshalAs(UnmanagedType.BStr)] get; }

        [DispId(9)]
        int LeaseDuration { [DispId(9), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }

        /// <summary>
        /// Asks for a new lease duration and returns the integer the device reports.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(10)]
        int RenewLease([In] int lLeaseDurationDesired);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(11)]
        void EditInternalClient([In, MarshalAs(UnmanagedType.BStr)] string bstrInternalClient);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(12)]
        void Enable([In] bool vb);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(13)]
        void EditDescription([In, MarshalAs(UnmanagedType.BStr)] string bstrDescription);

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(14)]
        void EditInternalPort([In] int lInternalPort);
    }

    /// <summary>
    /// Takes callback objects through set-only properties. Each assigned object is marshaled as a
    /// raw IUnknown pointer.
    /// </summary>
    [ComImport, Guid("624BD588-9060-4109-B0B0-1ADBBCAC32DF"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface INATEventManager
    {
        [DispId(1)]
        object ExternalIPAddressCallback { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(1)] [param: In, MarshalAs(UnmanagedType.IUnknown)] set; }

        [DispId(2)]
        object NumberOfEntriesCallback { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(2)] [param: In, MarshalAs(UnmanagedType.IUnknown)] set; }
    }

    /// <summary>
    /// One static port mapping, identified by its external port and protocol. Its internal client,
    /// internal port, description and enabled flag can be changed through the edit methods.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("6F10711F-729B-41E5-93B8-F21D0F818DF1")]
    public interface IStaticPortMapping
    {
        [DispId(1)]
        string ExternalIPAddress { [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(2)]
        int ExternalPort { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(2)] get; }
        [DispId(3)]
        int InternalPort { [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] get; }
        [DispId(4)]
        string Protocol { [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(5)]
        string InternalClient { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(5)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [DispId(6)]
        bool Enabled { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(6)] get; }
        [DispId(7)]
        string Description { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(7)] [return: MarshalAs(UnmanagedType.BStr)] get; }
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(8)]
        void EditInternalClient([In, MarshalAs(UnmanagedType.BStr)] string bstrInternalClient);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(9)]
        void Enable([In] bool vb);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(10)]
        void EditDescription([In, MarshalAs(UnmanagedType.BStr)] string bstrDescription);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(11)]
        void EditInternalPort([In] int lInternalPort);
    }

    /// <summary>
    /// The collection of static mappings. Its enumerator can be used with foreach, and its Add and
    /// Remove methods change the mappings on the device.
    /// </summary>
    [ComImport, Guid("CD1F3E77-66D6-4664-82C7-36DBB641D0F1"), TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
    public interface IStaticPortMappingCollection : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM new-enum member. The custom marshaler turns the returned
        /// IEnumVARIANT into a .NET IEnumerator, and new hides the inherited IEnumerable member.
        /// </summary>
        [DispId(-4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), TypeLibFunc(TypeLibFuncFlags.FRestricted | TypeLibFuncFlags.FHidden)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalTypeRef=typeof(EnumeratorToEnumVariantMarshaler))]
        new IEnumerator GetEnumerator();
        /// <summary>
        /// The indexer is keyed by external port and protocol string, not by position.
        /// </summary>
        [DispId(0)]
        IStaticPortMapping this[int lExternalPort, string bstrProtocol] { [DispId(0), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(1)]
        int Count { [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)] get; }
        /// <summary>
        /// Removes the mapping with this external port and protocol, the same key the indexer uses.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(2)]
        void Remove([In] int lExternalPort, [In, MarshalAs(UnmanagedType.BStr)] string bstrProtocol);
        /// <summary>
        /// Argument order is external port, protocol, internal port, internal client address,
        /// enabled flag and description. The call returns the created mapping.
        /// </summary>
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.Interface)]
        IStaticPortMapping Add([In] int lExternalPort, [MarshalAs(UnmanagedType.BStr), In] string bstrProtocol, [In] int lInternalPort, [In, MarshalAs(UnmanagedType.BStr)] string bstrInternalClient, [In] bool bEnabled, [In, MarshalAs(UnmanagedType.BStr)] string bstrDescription);
    }

    /// <summary>
    /// The root NAT object. Each property returns one of the interfaces declared above, marshaled
    /// as a COM interface.
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable), Guid("B171C812-CC76-485A-94D8-B6B3A2794E99")]
    public interface IUPnPNAT
    {
        [DispId(1)]
        IStaticPortMappingCollection StaticPortMappingCollection { [DispId(1), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(2)]
        IDynamicPortMappingCollection DynamicPortMappingCollection { [DispId(2), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)] [return: MarshalAs(UnmanagedType.Interface)] get; }
        [DispId(3)]
        INATEventManager NATEventManager { [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime), DispId(3)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }
}
