/*
 * Polls the registry for a device whose entry appears under the libusb0 service's Enum key, and
 * turns the outcome into a process exit code: 0 as soon as a match is seen, 1 after every attempt
 * misses. Main runs up to five single scans, pausing one second between them, and treats a scan
 * error exactly like a miss.
 */
using System;
using Microsoft.Win32;

namespace AtmelDetector
{
    class AtmelDetector
    {
        private static readonly int RETRIES = 5;
        private static readonly int SLEEP_MS = 1000;

        enum Result
        {
            Found,
            NotFound,
            Error
        }

        static void Main(string[] args)
        {
            for (int i = 0; i < RETRIES; i++)
            {
                switch (ScanForAtmelDevice())
                {
                    case Result.Found:
                        Environment.Exit(0);
                        break;
                    case Result.NotFound:
                    // A failed registry read gets another attempt rather than ending the program.
                    case Result.Error:
                        // Only four pauses are taken, about four seconds in total, so exit 1
                        // follows the last miss at once.
                        if (i < RETRIES - 1)
                        {
                            System.Threading.Thread.Sleep(SLEEP_MS);
                        }
                        break;
                }
            }
            Environment.Exit(1);
        }

        static Result ScanForAtmelDevice()
        {
            try
            {
                // If this key is absent, OpenSubKey returns null and the next line throws, which
                // is reported as Error.
                var regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Services\libusb0\Enum");
                foreach (string valueName in regKey.GetValueNames())
                {
                    // Value names that are not integers are skipped.
                    bool isNumericalValueName = int.TryParse(valueName, out _);
                    if (isNumericalValueName)
                    {
                        if (regKey.GetValueKind(valueName) == RegistryValueKind.String)
                        {
                            string val = (string)regKey.GetValue(valueName);
                            // This is a prefix test, so any entry whose value begins with this
                            // identifier and its trailing backslash counts, whatever follows.
                            if (val.StartsWith(@"USB\VID_03EB&PID_2FE2\"))
                            {
                                return Result.Found;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                return Result.Error;
            }

            return Result.NotFound;
        }
    }
}
