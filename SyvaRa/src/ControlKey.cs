/*
 * Looks for a Guardant hardware key through the vendor's native library and, once logged in, reads
 * values from its memory and polls whether it is still present. The constructor runs the setup in
 * order: library presence check, native path setup, startup, handle creation, access codes,
 * finding the first local key, binding the find mode to that key's serial number, and login. Any
 * failure returns early and leaves IsInit and IsFindKey false. StartChecking and GetValue do work
 * only after the whole sequence succeeds.
 */
using Guardant;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace SyvaRa
{
    public class ControlKey
    {
        private const uint adrr_type_programm = 0;

        private const int count_type_programm = 8;

        public static string BaseDirectory
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory;
            }
        }

        private const uint hashKey = 8989898u;

        private const uint publcKey = 2280691584u;

        private const uint readKey = 1719263738u;

        private const uint readPWD = 8690106u;

        private Handle grdHandle;

        public readonly bool IsFindKey;

        public readonly bool IsInit;

        public readonly string SerialNumber = "";

        public event EventHandler<bool> KeyDisconnected;

        public ControlKey()
        {
            // The empty subscriber means the event always has at least one handler.
            KeyDisconnected += (object s, bool a) => { };

            string libName64 = "";
            string libName86 = "";

            if (OperatingSystem.IsWindows())
            {
                libName64 = "GrdAPI64.dll";

                libName86 = "GrdAPI32.dll";
            }
            else if (OperatingSystem.IsLinux())
            {
                libName64 = "libgrdapi.so";
                // On Linux the same name is used for both bitnesses, so CheckLib tests one file
                // twice.
                libName86 = "libgrdapi.so";
            }

            // Setup stops before any GrdApi call unless both library files sit in the base
            // directory.
            if (!CheckLib(BaseDirectory, libName86, libName64))
            {
                return;
            }

            Guardant.GrdApi.SetPathToNativeLib(BaseDirectory, libName86, libName64);

            // Any exception from startup or handle creation ends setup quietly, leaving IsInit
            // false.
            try
            {
                GrdApi.GrdStartup(GrdFMR.Local);
                grdHandle = GrdApi.GrdCreateHandle(GrdCHM.MultiThread);
            }
            catch (Exception)
            {
                return;
            }


            GrdApi.GrdStartup(GrdFMR.Local);
            grdHandle = GrdApi.GrdCreateHandle(GrdCHM.MultiThread);

            if (GrdApi.GrdSetAccessCodes(grdHandle, hashKey + publcKey, readKey + hashKey) != GrdE.OK)
            {
                return;
            }

            uint serial_number = 0u;
            FindInfo fndInfo = default(FindInfo);
            // Takes the serial number of the first key found; when several keys are attached, only
            // that one is used.
            if (GrdApi.GrdFind(grdHandle, GrdF.First, out serial_number, out fndInfo) != GrdE.OK)
            {
                return;
            }

            // Restricts later operations to the key with the serial number found above, over USB.
            if (GrdApi.GrdSetFindMode(grdHandle, GrdFMR.Local, GrdFM.ID, 0u, serial_number, 0u, 0u, 0u, GrdDT.Win, GrdFMM.ALL, GrdFMI.USB) != GrdE.OK)
            {
                return;
            }

            if (GrdApi.GrdLogin(grdHandle, GrdLM.PerStation) != GrdE.OK)
            {
                return;
            }
            // These fields are readonly, so only the constructor can set them; any earlier return
            // leaves them false and SerialNumber empty.
            IsFindKey = true;
            SerialNumber = serial_number.ToString();
            IsInit = true;
        }

        /// <summary>
        /// Returns at once if setup failed; otherwise it loops for good, because IsInit is
        /// readonly. Each pass runs GrdCheck on a pool thread, raises KeyDisconnected with false on
        /// any non-OK code, then waits five seconds.
        /// </summary>
        public async Task StartChecking()
        {
            while (IsInit)
            {
                GrdE code = GrdE.OK;
                await Task.Run(() =>
                {
                    code = GrdApi.GrdCheck(grdHandle);
                });

                if (code != GrdE.OK)
                {
                    KeyDisconnected?.Invoke(this, false);
                }

                await Task.Delay(5000);
            }
        }

        /// <summary>
        /// Returns true only when both named files exist in the given directory.
        /// </summary>
        public bool CheckLib(string baseDirectory, string libName86, string libName64)
        {
            if (!File.Exists(Path.Combine(baseDirectory, libName86)))
            {
                return false;
            }

            if (!File.Exists(Path.Combine(baseDirectory, libName64)))
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Reads 8 bytes from protected item 0 through GetValue.
        /// </summary>
        protected string GetTypeProgramm()
        {
            return GetValue(0, 8);
        }

        /// <summary>
        /// Returns an empty string when setup failed or the read returns any non-zero code, so
        /// callers cannot tell these cases from a stored empty value. Otherwise it decodes the
        /// bytes as ASCII; for example, count 8 yields an 8-character string.
        /// </summary>
        public string GetValue(uint num, int count = 1)
        {
            if (!IsInit)
            {
                return "";
            }

            if (GrdApi.GrdPI_Read(grdHandle, (GrdAlgNum)num, 0u, count, out byte[] buff, (GrdPswd)299792u) != 0)
            {
                return "";
            }

            return Encoding.ASCII.GetString(buff);
        }

    }
}
