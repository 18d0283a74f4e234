/*
 * Kills the Excel process that owns the given application's main window, found by matching the
 * window's process ID.
 */
#region Namespaces
using System;
#endregion

namespace WelmeTro
{
    public partial class ClsCustomRendering
    {
        /// <summary>
        /// Helper to kill excel instance.
        /// </summary>
        private void ExcelKiller(Microsoft.Office.Interop.Excel.Application eobj)
        {
            int hWnd = eobj.Application.Hwnd;
            uint processID;
            // The Win32 call returns the ID of the process that created the window.
            GetWindowThreadProcessId((IntPtr)hWnd, out processID);
            // If no Excel process has that ID, nothing is killed.
            foreach (System.Diagnostics.Process proc in System.Diagnostics.Process.GetProcessesByName("Excel"))
                if (proc.Id == processID)
                    proc.Kill();
        }

    }
}
