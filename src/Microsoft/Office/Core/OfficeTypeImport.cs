/*
 * Declares COM interop types for an Office contact card, whose IMsoContactCard reports an address
 * string and an MsoContactCardAddressType telling what kind of address it is. Both interfaces are
 * ComImport, so the runtime binds them to an existing COM object through each type's GUID. The
 * dispid on each member is the dispatch id used for late-bound calls.
 */
namespace Microsoft.Office.Core
{
    using comip = System.Runtime.InteropServices.ComInterfaceType;
    using dispid = System.Runtime.InteropServices.DispIdAttribute;
    using guid = System.Runtime.InteropServices.GuidAttribute;
    using iid = System.Runtime.InteropServices.InterfaceTypeAttribute;
    using S = System;
    using scm = System.ComponentModel;
    using st = System.Runtime.InteropServices;
    using t = Microsoft.Office.Core;
    using Office14 = Microsoft.Office.Core;
    
    #pragma warning disable 1591
    
    
    /// <summary>
    /// TypeLibType(16) marks the enum hidden in the type library. Its values cross the COM boundary
    /// as integers, so each member must keep its number.
    /// </summary>
    [guid("EC67AF3B-F2DF-4A52-9B85-E06A7FF28DB7"), st::TypeLibType(16)]
    public enum MsoContactCardAddressType
    {
        msoContactCardAddressTypeUnknown = 0,
        msoContactCardAddressTypeOutlook = 1,
        msoContactCardAddressTypeSMTP = 2,
        msoContactCardAddressTypeIM = 3,
    }
    
    /// <summary>_IMsoDispObj object</summary>
    [st::ComImport(), guid("000C0300-0000-0000-C000-000000000046"), iid(comip.InterfaceIsDual), st::TypeLibType(4160)]
    public interface _IMsoDispObj
    {
    }
    
    /// <summary>MsoContactCard object</summary>
    [st::ComImport(), guid("000C03F0-0000-0000-C000-000000000046"), iid(comip.InterfaceIsDual), st::TypeLibType(4160)]
    public interface IMsoContactCard : _IMsoDispObj
    {
        /// <summary>Address property</summary>
        [dispid(1)]
        System.String Address
        {
            // The BSTR returned by COM is marshaled into a managed string. How to read it depends
            // on AddressType.
            [dispid(1)] [return: st::MarshalAs(st::UnmanagedType.BStr)] get;
        }
        
        /// <summary>AddressType property</summary>
        [dispid(2)]
        Microsoft.Office.Core.MsoContactCardAddressType AddressType
        {
            [dispid(2)] get;
        }
    }
}

#pragma warning restore 1591
