/*
 * Installs or removes a custom toolbox tab in each of nine Visual Studio releases through COM
 * automation. Main reads one argument: the letter u selects removal, and any other value is a
 * folder holding per-runtime subfolders of control DLLs. For each DTE ProgID it calls
 * InstallControl or UninstallControl in its own try block, so a missing or failing release only
 * prints a message. Both methods start a fresh instance, reach the toolbox window and delete the
 * tab; install then recreates it from the DLLs. An OLE message filter is registered first and
 * revoked last so that calls rejected by a busy instance are retried.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;

namespace InstallToolboxControls
{
	/// <summary>
	/// Serves as both the entry point and the COM message filter object. Register passes this
	/// instance to CoRegisterMessageFilter, so COM calls its three IOleMessageFilter methods on the
	/// main thread while automation calls are outstanding.
	/// </summary>
	class Program : IOleMessageFilter
	{
		/// <summary>
		/// Installs the given filter for the calling thread and returns the previous one. A message
		/// filter only works on a single-threaded apartment thread, which is why Main is marked
		/// STAThread.
		/// </summary>
		[DllImport("ole32.dll")]
		private static extern int CoRegisterMessageFilter(IOleMessageFilter newFilter, out IOleMessageFilter oldFilter);

		/// <summary>
		/// Control folder taken from the command line and normalized by Main to end in a backslash.
		/// InstallControl appends the runtime subfolder and the DLL name to it.
		/// </summary>
		private static string ctrlPath = "";

        [STAThread]
        static void Main(string[] args)
        {
            // At least one argument is required: with none, args[0] throws before the filter is
            // registered. An empty argument also throws at the trailing-character checks below.
            ctrlPath = args[0];

            Program program = new Program();

            //Add messagefilter 
            program.Register();

            // Any argument other than exactly the single letter u is treated as a path, so U or -u
            // would take the install branch.
            if (ctrlPath != "u")
            {
                // A path given as "C:\Ctl\" reaches the program as C:\Ctl" because the backslash
                // escapes the closing quote. The quote is removed here, and the backslash is
                // restored below.
                if (ctrlPath[ctrlPath.Length - 1] == '"')
                {
                    ctrlPath = ctrlPath.Remove(ctrlPath.Length - 1);
                }
                // Guarantees a trailing separator so the runtime folder can be appended directly;
                // for example, C:\Ctl becomes C:\Ctl\.
                if (ctrlPath[ctrlPath.Length - 1] != '\\')
                {
                    ctrlPath += '\\';
                }

                // Each release gets its own try block, so an exception from one is printed and the
                // next release is still tried.
                try
                {
                    string progID = "VisualStudio.DTE.8.0";

                    System.Console.WriteLine("Installing toolbox items for Visual Studio 2005\r\n");

                    // The second argument names the subfolder under ctrlPath that holds DLLs for
                    // the runtime this release uses. 2005 and 2008 share the CLR 2.0 folder.
                    program.InstallControl(progID, "CLR 2.0");
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }

                try
                {
                    string progID = "VisualStudio.DTE.9.0";

                    System.Console.WriteLine("Installing toolbox items for Visual Studio 2008\r\n");

                    program.InstallControl(progID, "CLR 2.0");
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }

                try
                {
                    string progID = "VisualStudio.DTE.10.0";

                    System.Console.WriteLine("Installing toolbox items for Visual Studio 2010\r\n");

                    program.InstallControl(progID, "CLR 4.0");
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }

                try
                {
                    string progID = "VisualStudio.DTE.11.0";

                    System.Console.WriteLine("Installing toolbox items for Visual Studio 2012\r\n");

                    program.InstallControl(progID, "CLR 4.5");
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }

                try
                {
                    string progID = "VisualStudio.DTE.12.0";

                    System.Console.WriteLine("Installing toolbox items for Visual Studio 2013\r\n");

                    program.InstallControl(progID, "CLR 4.5.1");
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
								
				try
                {
                    string progID = "VisualStudio.DTE.14.0";

                    System.Console.WriteLine("Installing toolbox items for Visual Studio 2015\r\n");

                    program.InstallControl(progID, "CLR 4.6");
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
				
				try
                {
                    string progID = "VisualStudio.DTE.15.0";

                    System.Console.WriteLine("Installing toolbox items for Visual Studio 2017\r\n");

                    program.InstallControl(progID, "CLR 4.7.2");
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
								
				try
                {
                    string progID = "VisualStudio.DTE.16.0";

                    System.Console.WriteLine("Installing toolbox items for Visual Studio 2019\r\n");

                    // Shares the CLR 4.7.2 folder with the 2017 entry.
                    program.InstallControl(progID, "CLR 4.7.2");
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
				
				try
                {
                    string progID = "VisualStudio.DTE.17.0";

                    System.Console.WriteLine("Installing toolbox items for Visual Studio 2022\r\n");

                    program.InstallControl(progID, "CLR 4.8");
					
					// Printed only when the last install returns without throwing, whatever
					// happened to the earlier releases.
					System.Console.WriteLine("Install Complete");
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
            }
            else
            {
                // Removal needs no path, so the same nine ProgIDs are visited with only the
                // ProgID.
                try
                {
                    string progID = "VisualStudio.DTE.8.0";

                    System.Console.WriteLine("Uninstalling toolbox items for Visual Studio 2005\r\n");

                    program.UninstallControl(progID);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }

                try
                {
                    string progID = "VisualStudio.DTE.9.0";

                    System.Console.WriteLine("Uninstalling toolbox items for Visual Studio 2008\r\n");

                    program.UninstallControl(progID);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }

                try
                {
                    string progID = "VisualStudio.DTE.10.0";

                    System.Console.WriteLine("Uninstalling toolbox items for Visual Studio 2010\r\n");

                    program.UninstallControl(progID);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }

                try
                {
                    string progID = "VisualStudio.DTE.11.0";

                    System.Console.WriteLine("Uninstalling toolbox items for Visual Studio 2012\r\n");

                    program.UninstallControl(progID);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }

                try
                {
                    string progID = "VisualStudio.DTE.12.0";

                    System.Console.WriteLine("Uninstalling toolbox items for Visual Studio 2013\r\n");

                    program.UninstallControl(progID);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
								
				try
                {
                    string progID = "VisualStudio.DTE.14.0";

                    System.Console.WriteLine("Uninstalling toolbox items for Visual Studio 2015\r\n");

                    program.UninstallControl(progID);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
				
				try
                {
                    string progID = "VisualStudio.DTE.15.0";

                    System.Console.WriteLine("Uninstalling toolbox items for Visual Studio 2017\r\n");

                    program.UninstallControl(progID);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
								
				try
                {
                    string progID = "VisualStudio.DTE.16.0";

                    System.Console.WriteLine("Uninstalling toolbox items for Visual Studio 2019\r\n");

                    program.UninstallControl(progID);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }

				try
                {
                    string progID = "VisualStudio.DTE.17.0";

                    System.Console.WriteLine("Uninstalling toolbox items for Visual Studio 2022\r\n");

                    program.UninstallControl(progID);
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
			}

            // Revoked only after every release has been handled, so no automation call runs
            // without the retry filter.
            program.Revoke();

            // Forces finalization of any remaining runtime callable wrappers before the process
            // exits.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Starts a fresh instance of the release and opens a throwaway C# Windows application
        /// project. It then replaces the custom toolbox tab with a new one holding each listed DLL,
        /// closes the solution and releases the instance. It returns without effect when the ProgID
        /// is not registered; other failures propagate to the caller's try block.
        /// </summary>
        private void InstallControl(string progID, string clr)
        {
            // Returns null rather than throwing when the ProgID is not registered on this machine,
            // which happens for each release that is not installed.
            Type t = Type.GetTypeFromProgID(progID);

            if (t == null)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder("Type does not exist: ");
                sb.Append(progID);
                sb.Append("\r\n");
                System.Console.WriteLine(sb.ToString());
                return;
            }

            //Create new instance of VS
            EnvDTE._DTE dte = (EnvDTE._DTE)System.Activator.CreateInstance(t, true);

            //Create temparary Visual Studio Solution file and Load it.
            string sFile = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetTempFileName());
            // GetTempFileName creates an empty file and returns its path. Only its base name is
            // kept and joined to the temp folder, whose path already ends in a separator, giving a
            // unique project folder such as <temp>\tmpAB12.
            string sPath = string.Format(@"{0}{1}", System.IO.Path.GetTempPath(), sFile);
            EnvDTE80.Solution2 soln = dte.Solution as EnvDTE80.Solution2;
            string sProjectTemplate = "WindowsApplication.zip";
            // Releases from 11.0 onward look up the template by name without the .zip extension;
            // 8.0 through 10.0 use the zip file name.
            if (progID == "VisualStudio.DTE.11.0" || progID == "VisualStudio.DTE.12.0" || progID == "VisualStudio.DTE.14.0" || progID == "VisualStudio.DTE.15.0" || progID == "VisualStudio.DTE.16.0" || progID == "VisualStudio.DTE.17.0")
            {
                sProjectTemplate = "WindowsApplication";
            }
            // Resolves the template path for C#. AddFromTemplate then creates the project named
            // dummyproj in sPath, and passing false adds it to the current solution, so a solution
            // is open before the toolbox is touched.
            string sTemplate = soln.GetProjectTemplate(sProjectTemplate, "CSharp");
            soln.AddFromTemplate(sTemplate, sPath, "dummyproj", false);

            //get the Toolbox automation object. The GUID in the Item() call is the toolbox GUID. We're then converting that window into a toolbox
            //so we can get to the ToolBoxTabs collection.
            EnvDTE.Window w = dte.Windows.Item("{B1E99781-AB81-11D0-B683-00AA00A3EE26}");
            // The toolbox window's Object property is the ToolBox automation interface for that
            // window.
            EnvDTE.ToolBox tb = (EnvDTE.ToolBox)w.Object;

            //The ToolBoxTab we're looking for if it exists
            EnvDTE.ToolBoxTab dorvanexTab = null;

            //If the Tab exists make it active and delete it, probably faster that way, as we could have items in there
            int i;
            // ToolBoxTabs is indexed from 1 to Count, so the loop bound is inclusive. It stops at
            // the first tab with the wanted name.
            for (i = 1; i <= tb.ToolBoxTabs.Count; i++)
            {
                if (tb.ToolBoxTabs.Item(i).Name == "DORVANEXControlBar")
                {
                    dorvanexTab = tb.ToolBoxTabs.Item(i);
                    break;
                }
            }
            // When no matching tab exists, the delete is skipped and a new tab is added anyway.
            // Running install twice therefore leaves one tab, not two.
            if (dorvanexTab != null)
            {
                dorvanexTab.Activate();
                dorvanexTab.Delete();
            }

            //Now add a new tab
            EnvDTE.ToolBoxTab tab = tb.ToolBoxTabs.Add("DORVANEXControlBar");

            //Make the new tab active
            tab.Activate();

            //Add the items
            List<string> dllList = new List<string>();
            // The order of this list is the order in which the DLLs are added to the tab.
            dllList.Add("FenvaVo.ControlBars.dll");
            dllList.Add("FenvaVo.Controls.PropertyList.dll");
            dllList.Add("FenvaVo.Controls.TabStrip.dll");
            dllList.Add("FenvaVo.Controls.Shared.dll");
            dllList.Add("FenvaVo.Controls.OutlookBar.dll");
            dllList.Add("FenvaVo.Controls.Toolbox.dll");
            dllList.Add("FenvaVo.Controls.TasksPane.dll");
            dllList.Add("FenvaVo.ControlBars.Ribbon.dll");
            dllList.Add("FenvaVo.Controls.Grid.dll");
            dllList.Add("FenvaVo.Controls.BackstageView.dll");
            dllList.Add("FenvaVo.Controls.Gauges.dll");

            for (int j = 0; j < dllList.Count; j++)
            {
                // Each item path is ctrlPath + clr + "\" + dll name; for example, for 2022 this
                // gives C:\Ctl\CLR 4.8\FenvaVo.ControlBars.dll. The first argument to Add is only
                // a display name; the toolbox takes the real controls from the DLL.
                tab.ToolBoxItems.Add("DORVANEXControlBar", @ctrlPath + clr + @"\" + dllList[j].ToString(), EnvDTE.vsToolBoxItemFormat.vsToolBoxItemFormatDotNETComponent);
            }

            // The 17.0 release closes the temporary solution with saving; every other release
            // closes it and discards changes.
            if (progID == "VisualStudio.DTE.17.0")
            {
                dte.Solution.Close(true);
            }
            else
            {
                dte.Solution.Close(false);
            }

            // Drops the wrapper's reference to the automation object. The collection that follows
            // lets the other wrappers obtained from it, such as the window, toolbox and tab
            // objects, be finalized too.
            System.Runtime.InteropServices.Marshal.ReleaseComObject(dte);

            //Get rid of the instance
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Starts the release, removes the custom tab if it is present, and releases the instance.
        /// Unlike install, it opens no project. A missing ProgID prints a message and returns.
        /// </summary>
        private void UninstallControl(string progID)
        {
            Type t = Type.GetTypeFromProgID(progID);

            if (t == null)
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder("Type does not exist: ");
                sb.Append(progID);
                sb.Append("\r\n");
                System.Console.WriteLine(sb.ToString());
                return;
            }

            //Create new instance of VS
            EnvDTE._DTE dte = (EnvDTE._DTE)System.Activator.CreateInstance(t, true);

            //get the Toolbox automation object. The GUID in the Item() call is the toolbox GUID. We're then converting that window into a toolbox
            //so we can get to the ToolBoxTabs collection.
            EnvDTE.Window w = dte.Windows.Item("{B1E99781-AB81-11D0-B683-00AA00A3EE26}");
            EnvDTE.ToolBox tb = (EnvDTE.ToolBox)w.Object;

            //The ToolBoxTab we're looking for if it exists
            try
            {
                // Looking up a tab by name throws when the tab is absent. The empty catch turns
                // that into a no-op, and it also swallows any failure from Activate or Delete.
                EnvDTE.ToolBoxTab dorvanexTab = tb.ToolBoxTabs.Item("DORVANEXControlBar");
                dorvanexTab.Activate();
                dorvanexTab.Delete();
            }
            catch (Exception)
            {

            }

            System.Runtime.InteropServices.Marshal.ReleaseComObject(dte);

            //Get rid of the instance
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        #region Message Filter for Concurrancy Issue

        /// <summary>
        /// Must run before the first automation call. The previous filter returned in oldFilter is
        /// discarded, and Revoke later installs no filter instead of restoring it.
        /// </summary>
        private void Register()
        {
            IOleMessageFilter newFilter = this;
            IOleMessageFilter oldFilter = null;
            CoRegisterMessageFilter(newFilter, out oldFilter);
        }

        private void Revoke()
        {
            IOleMessageFilter oldFilter = null;
            // Passing null removes the filter registered by Register.
            CoRegisterMessageFilter(null, out oldFilter);
        }

        /// <summary>
        /// Returns SERVERCALL_ISHANDLED (0), which accepts every incoming call.
        /// </summary>
        public int HandleInComingCall(
          int dwCallType,
          IntPtr hTaskCaller,
          int dwTickCount,
          IntPtr lpInterfaceInfo)
        {
            return 0;
        }

        public int RetryRejectedCall(
          IntPtr hTaskCallee, int dwTickCount, int dwRejectType)
        {
            // COM calls this when the automation server rejects a call. Only a retry-later
            // rejection is retried: returning 200 tells COM to wait 200 milliseconds and call
            // again. Returning -1 makes the call fail with a rejection error that reaches the
            // caller's try block.
            if (dwRejectType == 2)
            // flag = SERVERCALL_RETRYLATER
            {
                return 200;
            }
            return -1;
            // Too busy; cancel call.
        }

        public int MessagePending(
          IntPtr hTaskCallee, int dwTickCount, int dwPendingType)
        {
            // Return the flag PENDINGMSG_WAITDEFPROCESS.
            return 2;
        }

        #endregion
    }

    #region Message Filter Inteface

    /// <summary>
    /// Declares the standard COM message filter interface. The three methods must stay in this
    /// order because COM calls them by vtable position after the IUnknown methods.
    /// </summary>
    [ComImport(), Guid("00000016-0000-0000-C000-000000000046"),
    InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IOleMessageFilter
    {
        /// <summary>
        /// PreserveSig keeps the native signature, so the int each method returns is the value COM
        /// receives instead of being wrapped behind an HRESULT.
        /// </summary>
        [PreserveSig]
        int HandleInComingCall(int dwCallType,
          IntPtr hTaskCaller, int dwTickCount, IntPtr lpInterfaceInfo);

        [PreserveSig]
        int RetryRejectedCall(IntPtr hTaskCallee, int dwTickCount,
          int dwRejectType);

        [PreserveSig]
        int MessagePending(IntPtr hTaskCallee, int dwTickCount,
          int dwPendingType);
    }

    #endregion
}
