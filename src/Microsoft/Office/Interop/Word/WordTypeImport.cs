/*
 * Declares the part of Word's COM object model the program drives. A Document hands out its
 * Content as a Range and its Hyperlinks collection, a Range exposes its Text and a Find object,
 * and the Document can be unprotected, saved in another format and closed. Each interface is
 * ComImport with Word's IID, so a cast from an object Word returns succeeds through
 * QueryInterface. Optional parameters are VARIANTs passed by reference, which is why they are ref
 * object arguments; callers pass Type.Missing for any they omit. The enums carry the integers Word
 * expects.
 */
namespace Microsoft.Office.Interop.Word
{
    using comip = System.Runtime.InteropServices.ComInterfaceType;
    using dispid = System.Runtime.InteropServices.DispIdAttribute;
    using guid = System.Runtime.InteropServices.GuidAttribute;
    using iid = System.Runtime.InteropServices.InterfaceTypeAttribute;
    using S = System;
    using scm = System.ComponentModel;
    using st = System.Runtime.InteropServices;
    
    #pragma warning disable 1591
    
    
    /// <summary>Find object</summary>
    [st::ComImport]
    [guid("000209B0-0000-0000-C000-000000000046")]
    [iid(comip.InterfaceIsDual)]
    public interface Find
    {
        /// <summary>Execute method</summary>
        [dispid(444)]
        System.Boolean Execute([st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object FindText,
            [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object MatchCase, [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object MatchWholeWord,
            [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object MatchWildcards, [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object MatchSoundsLike,
            [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object MatchAllWordForms, [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object Forward,
            [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object Wrap, [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object Format,
            [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object ReplaceWith, [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object Replace,
            [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object MatchKashida, [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object MatchDiacritics,
            [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object MatchAlefHamza, [st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object MatchControl);
    }
    
    /// <summary>Hyperlink object</summary>
    [st::ComImport]
    [guid("0002099D-0000-0000-C000-000000000046")]
    [iid(comip.InterfaceIsDual)]
    public interface Hyperlink
    {
        /// <summary>Address property</summary>
        [dispid(1100)]
        System.String Address
        {
            // The getter and setter share dispid 1100, so a late-bound get and put reach the same
            // Word property.
            [dispid(1100)] [return: st::MarshalAs(st::UnmanagedType.BStr)] get;
            [dispid(1100)] set;
        }
        
        /// <summary>Delete method</summary>
        [dispid(103)]
        void Delete();
    }
    
    /// <summary>Hyperlinks object</summary>
    [st::ComImport]
    [guid("0002099C-0000-0000-C000-000000000046")]
    [iid(comip.InterfaceIsDual)]
    public interface Hyperlinks : System.Collections.IEnumerable
    {
        /// <summary>Common Count property</summary>
        [dispid(1)]
        System.Int32 Count
        {
            // Each read is a call into Word, so the count reflects links added or deleted since
            // the last read.
            [dispid(1)] get;
        }
        
        /// <summary>Common Item property</summary>
        [dispid(0)]
        Microsoft.Office.Interop.Word.Hyperlink this[[st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] System.Object Index]
        {
            // The indexer is the collection's default member, dispid 0. Index is marshaled as a
            // VARIANT, so any boxed value Word accepts as an index can be passed.
            [dispid(0)]
            [return: st::MarshalAs(st::UnmanagedType.Interface)]
            get;
        }
        
        /// <summary>Add method</summary>
        [dispid(101)]
        [return: st::MarshalAs(st::UnmanagedType.Interface)]
        Microsoft.Office.Interop.Word.Hyperlink Add([st::In, st::MarshalAs(st::UnmanagedType.IDispatch)] System.Object Anchor, [st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object Address,
            [st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object SubAddress, [st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object ScreenTip,
            [st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object TextToDisplay, [st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object Target);
    }
    
    /// <summary>Document object</summary>
    [st::ComImport]
    [guid("0002096B-0000-0000-C000-000000000046")]
    [iid(comip.InterfaceIsDual)]
    public interface Document
    {
        /// <summary>Content property</summary>
        [dispid(31)]
        Microsoft.Office.Interop.Word.Range Content
        {
            // Content returns a Range over the document's main text, and the text and Find members
            // are reached through it.
            [dispid(31)] [return: st::MarshalAs(st::UnmanagedType.Interface)] get;
        }
        
        /// <summary>HasPassword property</summary>
        [dispid(10)]
        System.Boolean HasPassword
        {
            // True when Word reports that a password is required to open the document.
            [dispid(10)] get;
        }
        
        /// <summary>Hyperlinks property</summary>
        [dispid(76)]
        Microsoft.Office.Interop.Word.Hyperlinks Hyperlinks
        {
            // The collection is live, so adding or deleting links through it changes the document
            // itself.
            [dispid(76)] [return: st::MarshalAs(st::UnmanagedType.Interface)] get;
        }
        
        /// <summary>ProtectionType property</summary>
        [dispid(23)]
        Microsoft.Office.Interop.Word.WdProtectionType ProtectionType
        {
            // Word can return numbers other than the two named in WdProtectionType, and these stay
            // plain integers after the cast.
            [dispid(23)] get;
        }
        
        /// <summary>Close method</summary>
        [dispid(1105)]
        void Close([st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object SaveChanges, [st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object OriginalFormat,
            [st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object RouteDocument);
        
        /// <summary>SaveAs method</summary>
        [dispid(102)]
        void SaveAs([st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object FileName, [st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object FileFormat,
            [st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object LockComments, [st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object Password,
            [st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object AddToRecentFiles);
        
        /// <summary>Unprotect method</summary>
        [dispid(108)]
        void Unprotect([st::In, st::Optional, st::MarshalAs(st::UnmanagedType.Struct)] ref System.Object Password);
    }
    
    /// <summary>Range object</summary>
    [st::ComImport]
    [guid("0002095E-0000-0000-C000-000000000046")]
    [iid(comip.InterfaceIsDual)]
    public interface Range
    {
        /// <summary>Text property</summary>
        [dispid(0)]
        System.String Text
        {
            // Dispid 0 makes Text the Range's default value for late-bound callers.
            [dispid(0)] [return: st::MarshalAs(st::UnmanagedType.BStr)] get;
        }
        
        /// <summary>Find property</summary>
        [dispid(262)]
        Microsoft.Office.Interop.Word.Find Find
        {
            // The returned Find works on this range. Its Execute takes every option as an optional
            // VARIANT by reference and returns true when a match is found.
            [dispid(262)] [return: st::MarshalAs(st::UnmanagedType.Interface)] get;
        }
    }
    
    /// <summary>
    /// These integers cross the COM boundary as plain numbers: -1 means unprotected and 3 allows
    /// only reading. They must not be renumbered.
    /// </summary>
    public enum WdProtectionType
    {
        wdNoProtection = -1,
        wdAllowOnlyReading = 3,
    }
    
    /// <summary>
    /// Boxed as the FileFormat argument of SaveAs, this value writes Rich Text Format.
    /// </summary>
    public enum WdSaveFormat
    {
        wdFormatRTF = 6,
    }
    
    /// <summary>
    /// Boxed as the SaveChanges argument of Close, this value discards edits when the document
    /// closes.
    /// </summary>
    public enum WdSaveOptions
    {
        wdDoNotSaveChanges = 0,
    }
}
