/*
 * Deletes the uget.exe App Paths entry under HKEY_LOCAL_MACHINE, reports the outcome on the
 * console, and on every path waits for a key press before exiting.
 */
using System;
using Microsoft.Win32;

namespace uGetAddressRemove {
    internal class MainClass {
        public static void Main() {
            RegistryKey regkey = Registry.LocalMachine;
            try {
                // DeleteSubKey throws ArgumentException when the subkey is absent. It throws
                // UnauthorizedAccessException when the process lacks rights to change this
                // machine-wide hive.
                regkey.DeleteSubKey (@"SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\uget.exe");
            }
            catch (UnauthorizedAccessException e) {
                Console.WriteLine(e.Message); 
                Console.WriteLine("Make sure you are running this as Administrator !");
                Console.WriteLine("Press any key to exit ... ");
                Console.ReadKey(true);
                return;
            }
            catch (ArgumentException e) {
                Console.WriteLine(e.Message);
                Console.WriteLine ("uGet.exe Path doesn't exist in Registry. It was either never registered or already removed.");
                Console.WriteLine("Press any key to exit ... ");
                Console.ReadKey(true);
                return;
            }
        
            catch (Exception e) {
                Console.WriteLine (e.Message);
                Console.WriteLine("Press any key to exit ... ");
                Console.ReadKey(true);
                return;
            }
            
            // Reached only after a successful delete, since every catch returns.
            Console.WriteLine ("uGet Address and Subkey were successfully removed from Registry.\n" +
                "There's no trace of uGet anywhere in your system's registry now !");
            Console.ReadKey(true);
        }
    }
}
