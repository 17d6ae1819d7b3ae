/*
 * Changes the WinINet per-connection proxy settings through InternetSetOption. Option records are
 * written one after another into unmanaged CoTaskMem, and a list structure points to them. The
 * list is handed to WinINet either by reference or copied into a second buffer.
 * SetDirectConnection sets the connection flags to direct, while SetSystemProxy applies three
 * proxy options and then tells WinINet that the settings changed and should be refreshed. The
 * public methods free the buffers after their set call.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using SpinFire.Controls.PInvoke.Structures;

using static SpinFire.Controls.PInvoke.NativeMethods;

namespace SpinFire.Controls.Utilities
{
    public static class WinINetUtilities
    {
        private static void InitializeOptionList(InternetPerConnOption[] optionList, IntPtr optionsPtr)
        {
            // Writes the records back to back: three records of size s land at offsets 0, s and
            // 2s, so the buffer must hold the sum of their sizes.
            IntPtr currentPtr = optionsPtr;
            for (int idx = 0; idx < optionList.Length; idx++)
            {
                // False is passed because the memory is freshly allocated and holds no earlier
                // structure to release.
                Marshal.StructureToPtr(optionList[idx], currentPtr, false);
                // The pointer advances using integer arithmetic at the process's pointer width, so
                // addresses in a 64-bit process are not cut to 32 bits.
                currentPtr = Environment.Is64BitProcess
                    ? (IntPtr)((long)currentPtr + Marshal.SizeOf(optionList[idx]))
                    : (IntPtr)((int)currentPtr + Marshal.SizeOf(optionList[idx]));
            }
        }
        private static bool SetSystemProxy(out InternetPerConnOptionList options)
        {
            // Only the option identifiers are set; each value keeps the default of
            // InternetPerConnOption.
            InternetPerConnOption[] optionList =
            {
                new InternetPerConnOption() {dwOption = INTERNET.INTERNET_PER_CONN_FLAGS},
                new InternetPerConnOption() {dwOption = INTERNET.INTERNET_PER_CONN_PROXY_SERVER},
                new InternetPerConnOption() {dwOption = INTERNET.INTERNET_PER_CONN_PROXY_BYPASS}
            };

            // Sized to hold exactly the three records written by InitializeOptionList.
            IntPtr optionsPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(optionList[0]) + Marshal.SizeOf(optionList[1]) + Marshal.SizeOf(optionList[2]));

            InitializeOptionList(optionList, optionsPtr);

            // The out parameter hands the list, together with its pOptions buffer, to the caller,
            // which frees that buffer.
            options = new InternetPerConnOptionList() {pOptions = optionsPtr };
            int size = Marshal.SizeOf(options);

            options.dwSize = size;
            options.pszConnection = IntPtr.Zero;

            options.dwOptionCount = optionList.Length;
            options.dwOptionError = 0;

            // Applied with a null session handle and the list passed by reference, unlike the
            // public methods, which pass a copied buffer.
            return InternetSetOption(IntPtr.Zero, InternetOption.INTERNET_OPTION_PER_CONNECTION_OPTION, ref options, ref size);
        }

        // Set the proxy configuration to a direct connection.
        public static bool SetDirectConnection()
        {
            IntPtr handle = InternetOpen(Application.ProductName,
                // Direct connection.
                INTERNET_OPEN_TYPE.INTERNET_OPEN_TYPE_DIRECT,
                // Unused.
                null,
                // Bypass, unused with direct connections.
                null,
                // Unused.
                0); 

            // Variables for options to modify.
            InternetPerConnOption[] options =
            {
                // Flags with direct config.
                new InternetPerConnOption()
                {
                    dwOption = INTERNET.INTERNET_PER_CONN_FLAGS,
                    // PROXY_TYPE_DIRECT.
                    Value = {dwValue = 1} 
                }
            };

            // creation of list of options to modify.
            IntPtr optionsPtr = Marshal.AllocCoTaskMem(Marshal.SizeOf(options[0]));

            // initialization of the struct pointed by optionsPtr.
            InitializeOptionList(options, optionsPtr);

            // list of options to set.
            InternetPerConnOptionList optionsList = new InternetPerConnOptionList() { pOptions = optionsPtr };
            // dwSize must hold the size of the list structure itself, and dwOptionCount the number
            // of records in the pOptions buffer, which is 1 here.
            int size = Marshal.SizeOf(optionsList);
            optionsList.dwSize = size;
            optionsList.pszConnection = IntPtr.Zero;
            optionsList.dwOptionCount = options.Length;
            optionsList.dwOptionError = 0;

            // translation of the struct already in managed code into a pointer also in managed code.
            IntPtr bfr = Marshal.AllocCoTaskMem(size);
            Marshal.StructureToPtr(optionsList, bfr, true);

            // set of configurations.
            bool result = InternetSetOption(handle, InternetOption.INTERNET_OPTION_PER_CONNECTION_OPTION, bfr, size);

            // freeing task memory on managed code.
            Marshal.FreeCoTaskMem(optionsPtr);
            // Both unmanaged buffers are released only after InternetSetOption has returned, since
            // WinINet reads them during that call.
            Marshal.FreeCoTaskMem(bfr);

            // closing the non-controlled session used for modifying settings.
            InternetCloseHandle(handle);
            
            // Reports only the outcome of the option set; the result of closing the handle is not
            // checked.
            return result;
        }
        public static bool SetSystemProxy()
        {
            IntPtr handle = InternetOpen(Application.ProductName,
                2, null, null, 0);

            // Set options in registry.
            if (!SetSystemProxy(out InternetPerConnOptionList options)) return false;

            // Reached only when the first set succeeded; a failure there returns false before the
            // second set and the notifications.
            int size = Marshal.SizeOf(options);
            IntPtr bfr = Marshal.AllocCoTaskMem(size);
            // The list still points at the helper's option buffer, so copying it lets the same
            // options be set again on this session handle.
            Marshal.StructureToPtr(options, bfr, true);

            bool res = InternetSetOption(handle,
                InternetOption.INTERNET_OPTION_PER_CONNECTION_OPTION, bfr, size);
            // pOptions was allocated by the helper and is freed here along with the copy.
            Marshal.FreeCoTaskMem(options.pOptions); Marshal.FreeCoTaskMem(bfr);

            // Update in system (for every program).
            InternetSetOption(handle, InternetOption.INTERNET_OPTION_PROXY_SETTINGS_CHANGED, IntPtr.Zero, 0);
            // The refresh that follows the change notice makes the new settings take effect; the
            // results of both calls are ignored.
            InternetSetOption(handle, InternetOption.INTERNET_OPTION_REFRESH, IntPtr.Zero, 0);

            // Close connection to INetSession
            InternetCloseHandle(handle);

            // Returns only the result of the session-level set.
            return res;
        }
    }
}
