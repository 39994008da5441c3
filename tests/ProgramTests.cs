/*
 * Runs the register and remove programs under Mono against a throwaway install folder and a
 * throwaway registry, then checks their console output and the registry values they leave behind.
 * MONO_REGISTRY_PATH sends registry writes to XML files below the temporary Registry folder, which
 * Value reads back.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

public class ProgramTests {
	static readonly string Root = Path.GetFullPath(Path.Combine(System.AppContext.BaseDirectory, "../../../.."));
	static readonly string Register = Path.Combine(Root, "uGetAddressRegister/bin/Debug/net48/AutoRegister.exe");
	static readonly string Remove = Path.Combine(Root, "uGetAddressRemove/bin/Debug/net48/uGetAddressRemove.exe");

	/// <summary>
	/// Each test gets new temporary folders, because xUnit builds a new class instance for every
	/// test case.
	/// </summary>
	readonly string Install = Directory.CreateTempSubdirectory().FullName;
	readonly string Registry = Directory.CreateTempSubdirectory().FullName;
	string ValuesFile => Path.Combine(Registry, "LocalMachine/software/microsoft/windows/currentversion/app paths/uget.exe/values.xml");
	string Exe => Path.Combine(Install, "bin", "uget.exe");

	string Run(string exe, string folder = "") {
		var start = new ProcessStartInfo("mono", exe) {
			WorkingDirectory = Path.Combine(Install, folder),
			RedirectStandardInput = true, RedirectStandardOutput = true };
		start.Environment["MONO_IOMAP"] = "all";
		start.Environment["MONO_REGISTRY_PATH"] = Registry;
		using var process = Process.Start(start)!;
		// Closing input lets any read for a key press end at once instead of waiting for input.
		process.StandardInput.Close();
		// Output is read to the end before waiting for exit, so a full pipe cannot stall the child
		// process.
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return output;
	}

	/// <summary>
	/// The name "" selects the key's default value; backslashes become slashes so results compare
	/// equal with Exe.
	/// </summary>
	string Value(string name) => XDocument.Load(ValuesFile).Root!.Elements("value")
		.Single(v => (string)v.Attribute("name")! == name).Value.Replace('\\', '/');

	void Installed() {
		Directory.CreateDirectory(Path.Combine(Install, "bin"));
		// An empty file is enough for the program to find uget.exe.
		File.WriteAllText(Exe, "");
	}

	[Theory]
	[InlineData("")]
	[InlineData("bin")]
	public void RegisterWritesFoundPath(string folder) {
		Installed();
		Assert.Contains("was set as Address to uGet.exe", Run(Register, folder));
		Assert.Equal(Exe, Value(""));
		Assert.Equal(Path.GetDirectoryName(Exe), Value("Path"));
	}

	[Theory]
	[InlineData(false, "C:/Program Files (x86)/GTK3-Runtime")]
	[InlineData(true, "C:/Program Files/GTK3-Runtime")]
	public void RegisterAddsGtk3Runtime(bool both, string runtime) {
		Installed();
		// With both runtime folders present, the Program Files one is expected, as the second case
		// shows.
		Directory.CreateDirectory(Path.Combine(Install, @"C:\Program Files (x86)\GTK3-Runtime"));
		if (both)
			Directory.CreateDirectory(Path.Combine(Install, @"C:\Program Files\GTK3-Runtime"));
		Run(Register);
		Assert.Equal($"{Path.GetDirectoryName(Exe)};{runtime}/bin;{runtime}/lib", Value("Path"));
	}

	[Theory]
	[InlineData(false, "\"bin\" directory was not found.")]
	[InlineData(true, "uGet.exe was not found.")]
	public void RegisterReportsMissingInstallation(bool binFolder, string message) {
		if (binFolder)
			Directory.CreateDirectory(Path.Combine(Install, "bin"));
		string output = Run(Register);
		Assert.Contains(message, output);
		Assert.Contains("Make sure AutoRegister.exe is somewhere in uGet installation directory !", output);
		Assert.False(File.Exists(ValuesFile));
	}

	[Fact]
	public void RemoveDeletesKey() {
		Installed();
		Run(Register);
		Assert.Contains("successfully removed from Registry", Run(Remove));
		// Removal deletes the whole key folder, so a second run finds nothing to remove.
		Assert.False(Directory.Exists(Path.GetDirectoryName(ValuesFile)));
		Assert.Contains("uGet.exe Path doesn't exist in Registry.", Run(Remove));
	}
}
