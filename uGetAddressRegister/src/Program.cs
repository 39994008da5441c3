/*
 * Registers uget.exe under the local machine App Paths registry key so Windows can start it by
 * name. Main gets the executable's full path from GET_ExeAddress, writes it as the key's default
 * value, then writes a Path value holding its folder plus any GTK3 runtime folders found. A
 * missing executable or denied registry access prints a message and waits for a key.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace uGetAddressRegister {
	static class MainClass {
		public static void Main(string[] Args) {
			Console.WriteLine("now Adding uGet address to Registry !");
			string Key,Name,Value,ExeAddress;

			try {
				ExeAddress=GET_ExeAddress();
			} catch (FileNotFoundException e) {
				Console.WriteLine();
				Console.WriteLine(e.Message);
				Console.WriteLine("Make sure AutoRegister.exe is somewhere in uGet installation directory !");
				Console.WriteLine("Press any key to exit ... ");
				Console.ReadKey(true);
				return;
			}

			Key=@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\App Paths\uget.exe";

			try {
				Name="";
				Value=ExeAddress;
				Registry.SetValue(Key,Name,Value,RegistryValueKind.String);

				Name="Path";
				Value=ExeAddress.Remove(ExeAddress.LastIndexOf(@"\"));
				// The 64-bit Program Files runtime wins when both folders exist.
				if (Directory.Exists(@"C:\Program Files\GTK3-Runtime")) {
					Value+=@";C:\Program Files\GTK3-Runtime\bin;C:\Program Files\GTK3-Runtime\lib";
				} else if (Directory.Exists(@"C:\Program Files (x86)\GTK3-Runtime")) {
					Value+=@";C:\Program Files (x86)\GTK3-Runtime\bin;C:\Program Files (x86)\GTK3-Runtime\lib";
				}
				// If neither runtime folder exists, Path is the executable's folder alone.
				Registry.SetValue(Key,Name,Value,RegistryValueKind.String);
			} catch (UnauthorizedAccessException e) {
				Console.WriteLine();
				Console.WriteLine(e.Message);
				Console.WriteLine("Make sure you are running this as Administrator !");
				Console.WriteLine("Press any key to exit ... ");
				Console.ReadKey(true);
				return;
			}

			Console.WriteLine();
			Console.WriteLine("\"" + ExeAddress + "\", was set as Address to uGet.exe");

			Console.WriteLine("Done ! Press any key to exit ... ");
			Console.ReadKey(true);
		}

		private static string GET_ExeAddress() {
			string Address;

			Address=Environment.CurrentDirectory;
			//If Current directory is not bin (/path/to/uGet/) then we do know that,no longer needing to search !
			if (Path.GetFileName(Address) != "bin") {
				try {
					while (! Directory.Exists(Address+@"\bin"))
						Address=Address.Remove(Address.LastIndexOf(@"\"));
				} catch (ArgumentOutOfRangeException) {
					throw new FileNotFoundException("\"bin\" directory was not found.");
				}
				Address+=@"\bin";
			}

			Address+=@"\uget.exe";

			if (File.Exists(Address))
				return Address;

			throw new FileNotFoundException("uGet.exe was not found.");
		}
	}
}
