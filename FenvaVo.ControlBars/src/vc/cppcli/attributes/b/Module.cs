/*
 * Collects Win32 interop declarations and two small helpers for the control bars: static style
 * fields, user32 imports for window display, focus, double-click timing and hook installation and
 * chaining, a reader step that passes over one closing XML tag, and a recursive tree search for
 * toolbar buttons by command name. It also declares an assembly-level attribute that accepts a
 * string but keeps nothing.
 */
using System.Xml;
using System.Windows.Forms;
using System.Collections;
using FenvaVo.ControlBars;
using vc.cppcli.attributes.b;


class Module
{
    [System.Runtime.CompilerServices.FixedAddressValueType]
    static internal int SS_BITMAP;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    static internal uint SS_LEFT;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    static internal int SS_CENTER;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    static internal int SS_RIGHT;
    [System.Runtime.CompilerServices.FixedAddressValueType]
    static internal uint SS_REALSIZEIMAGE;


    [System.Runtime.InteropServices.DllImport( "user32.dll" )] 
    public static extern int ShowWindow( System.IntPtr hwnd, int nIndex );
    
    [System.Runtime.InteropServices.DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)] 
    public static extern int CallNextHookEx(int hHook, int nCode, System.IntPtr wParam, System.IntPtr lParam);

    /// <summary>
    /// The two SetWindowsHookEx overloads differ only in the delegate type passed as the hook
    /// procedure, so the compiler picks one by the callback's type.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("User32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto)] 
    public static extern int SetWindowsHookEx(int idHook, FenvaVo.ControlBars.Design.MouseHook lpfn, System.IntPtr hInstance, int threadId);
    
    [System.Runtime.InteropServices.DllImport( "User32.dll" )] 
    public static extern int GetFocus( );

    [System.Runtime.InteropServices.DllImport("User32.dll", 
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, 
        CharSet = System.Runtime.InteropServices.CharSet.Auto)] 
    public static extern int SetWindowsHookEx(int idHook, FenvaVo.ControlBars.Design.HookProc lpfn, System.IntPtr hInstance, int threadId);
    
    [System.Runtime.InteropServices.DllImport("User32.dll", 
        CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall, 
        CharSet = System.Runtime.InteropServices.CharSet.Auto)] 
    public static extern int GetDoubleClickTime();

    
    /// <summary>
    /// Advances one node, then one more only if that node is an end element, so a single closing
    /// tag is skipped; two closing tags in a row leave the reader on the second.
    /// </summary>
    static internal void MoveToNextElement( XmlTextReader xmlReader )
    {
        xmlReader.Read();

        if( xmlReader.NodeType == XmlNodeType.EndElement )
        {
            xmlReader.Read();
        }
    }

    /// <summary>
    /// Walks the subtree depth-first, adding each descendant whose tag is a ToolbarButton with a
    /// matching command name; the node passed in is never tested itself, and matches are appended
    /// in pre-order to the caller's list.
    /// </summary>
    static internal void QueryNodes( TreeNode node, string strName, ArrayList list )
    {		
        for( int i = 0 ; i < node.Nodes.Count ; i ++ )
        {
            TreeNode nodeChild = node.Nodes[ i ];

            ToolbarButton button = nodeChild.Tag as ToolbarButton;

            if( button != null )
            {
                CommandEntry entry = button.CommandEntry;

                // string.Compare is case-sensitive here, so "Save" does not match "save"; a null
                // CommandName matches only a null strName.
                if( entry != null && 0 == string.Compare( entry.CommandName, strName ) )
                {
                    list.Add( nodeChild );
                }
            }

            QueryNodes( nodeChild, strName, list );
        }
    }
}
//==================================================================================================//

// vc.cppcli.attributes.b is internal namespace. We don't want to give to user namespace entry from our project...
namespace vc.cppcli.attributes.b
{
    /// <summary>
    /// AllowMultiple lets an assembly carry several of these, each with its own string.
    /// </summary>
    [ System.AttributeUsage( System.AttributeTargets.Assembly, AllowMultiple = true ) ]
    class CppInlineNamespaceAttribute : System.Attribute
    {
        public CppInlineNamespaceAttribute( string str ){}
    }
}

//==================================================================================================//
