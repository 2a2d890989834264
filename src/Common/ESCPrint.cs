/*
 * Sends raw bytes to a Windows printer through the spooler, one document per Open. All three
 * methods share the one static handle: Open sets it and starts a RAW job, Write adds bytes to that
 * job, and Close ends the job and releases the handle. Calls must therefore run in that order, and
 * only one document can be open at a time.
 */
using System;
using System.Runtime.InteropServices;

namespace Common
{
    /// <summary>
    /// 打印机原始数据 (RAW) 输出: one document at a time through the print spooler.
    /// </summary>
    public static class ESCPrint
    {
        /// <summary>
        /// Matches the level-1 document info that StartDocPrinterA takes; the ANSI char set fits
        /// the "A" entry points.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        class DOCINFOA
        {
            public string pDocName;
            public string pOutputFile;
            public string pDataType;
        }

        [DllImport("winspool.drv", EntryPoint = "OpenPrinterA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        static extern bool OpenPrinter(string szPrinter, out IntPtr hPrinter, IntPtr pd);

        [DllImport("winspool.drv", EntryPoint = "ClosePrinter", ExactSpelling = true, SetLastError = true)]
        static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "StartDocPrinterA", CharSet = CharSet.Ansi, ExactSpelling = true, SetLastError = true)]
        static extern int StartDocPrinter(IntPtr hPrinter, int level, [In] DOCINFOA di);

        [DllImport("winspool.drv", EntryPoint = "EndDocPrinter", ExactSpelling = true, SetLastError = true)]
        static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.drv", EntryPoint = "WritePrinter", ExactSpelling = true, SetLastError = true)]
        static extern bool WritePrinter(IntPtr hPrinter, byte[] pBytes, int dwCount, out int dwWritten);

        /// <summary>
        /// The handle shared by Open, Write and Close; IntPtr.Zero means no printer is open.
        /// </summary>
        static IntPtr printer = IntPtr.Zero;

        /// <summary>
        /// Opens the installed printer of that name for one RAW document; false when it can't.
        /// </summary>
        public static bool Open(string printerName)
        {
            // On failure the handle is reset to zero, so a failed Open leaves nothing for Close to
            // release.
            if (!OpenPrinter(printerName, out printer, IntPtr.Zero))
            {
                printer = IntPtr.Zero;
                return false;
            }
            // The RAW data type sends the bytes to the printer unchanged. StartDocPrinter returns
            // 0 on failure, and then the printer just opened is closed again.
            if (StartDocPrinter(printer, 1, new DOCINFOA { pDocName = "WMWebHelper", pDataType = "RAW" }) == 0)
            {
                ClosePrinter(printer);
                printer = IntPtr.Zero;
                return false;
            }
            return true;
        }

        public static bool Write(byte[] bytes)
        {
            // Returns WritePrinter's success flag; the count of bytes written is discarded.
            return WritePrinter(printer, bytes, bytes.Length, out _);
        }

        public static void Close()
        {
            // The job ends before the handle closes, which lets the spooler print the document.
            EndDocPrinter(printer);
            ClosePrinter(printer);
            printer = IntPtr.Zero;
        }
    }
}
