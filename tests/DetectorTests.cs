/*
 * Runs each built detector under mono against a temporary folder passed through one environment
 * variable. The Atmel detector gets a registry store; the GPU detector gets a WMI repository of
 * text files. Each test writes its fixture, starts the exe through Run, and checks the exit code
 * or the whole standard output.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

public class DetectorTests
{
  /// <summary>
  /// Goes up four levels from the test output folder to the folder that holds both detector
  /// projects.
  /// </summary>
  private static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

  // Starts a built exe under mono with one environment variable, as the README does.
  private static (int ExitCode, string Output) Run(string exe, string variable, string folder)
  {
    var start = new ProcessStartInfo("mono", Path.Combine(Root, exe)) { RedirectStandardInput = true, RedirectStandardOutput = true };
    start.Environment[variable] = folder;
    using var process = Process.Start(start);
    // Closing input at once leaves the exe no input to wait on at its key prompt.
    process.StandardInput.Close();
    // Reading all output before WaitForExit keeps a full pipe from stalling the child process.
    string output = process.StandardOutput.ReadToEnd();
    process.WaitForExit();
    return (process.ExitCode, output);
  }

  private static int RunAtmelDetector(string values)
  {
    string store = Directory.CreateTempSubdirectory().FullName;
    // Follows Mono's registry folder layout, where values.xml holds one key's values.
    string key = Path.Combine(store, "LocalMachine/system/currentcontrolset/services/libusb0/enum");
    Directory.CreateDirectory(key);
    File.WriteAllText(Path.Combine(key, "values.xml"), $"<values>\n{values}</values>\n");
    return Run("AtmelDetector/bin/Debug/net48/AtmelDetector.exe", "MONO_REGISTRY_PATH", store).ExitCode;
  }

  [Fact]
  public void AtmelDetectorExitsZeroWhenTheDeviceIsListed()
  {
    Assert.Equal(0, RunAtmelDetector(
      "<value name=\"Count\" type=\"int\">2</value>\n" +
      "<value name=\"0\" type=\"string\">USB\\VID_046D&amp;PID_C52B\\5&amp;1</value>\n" +
      "<value name=\"1\" type=\"string\">USB\\VID_03EB&amp;PID_2FE2\\6&amp;1A2B3C</value>\n"));
  }

  [Fact]
  public void AtmelDetectorExitsOneForNearMisses()
  {
    // These are near misses: a non-numeric value name, a PID with an extra digit, and an expand
    // type instead of string.
    Assert.Equal(1, RunAtmelDetector(
      "<value name=\"Device\" type=\"string\">USB\\VID_03EB&amp;PID_2FE2\\6&amp;1</value>\n" +
      "<value name=\"0\" type=\"string\">USB\\VID_03EB&amp;PID_2FE20\\6&amp;1</value>\n" +
      "<value name=\"1\" type=\"expand\">USB\\VID_03EB&amp;PID_2FE2\\6&amp;1</value>\n"));
  }

  [Fact]
  public void GPUDetectorPrintsTypeRelevantPropertiesAndInactiveNotice()
  {
    string repository = Directory.CreateTempSubdirectory().FullName;
    File.WriteAllText(Path.Combine(repository, "Win32_VideoController.txt"),
      "AdapterCompatibility=Advanced Micro Devices, Inc.\nAdapterRAM=4096\nCaption=Radeon\nCurrentHorizontalResolution=2560\nDescription=Radeon RX\nName=Radeon RX 6600\n\n" +
      "AdapterCompatibility=Matrox\nCaption=G200\nCurrentHorizontalResolution=\nDescription=G200e\nName=Matrox G200e\n\nAdapterCompatibility=\nName=Remote\n");

    var (exitCode, output) = Run("GPUDetector/bin/Debug/net48/GPUDetector.exe", "WMI_REPOSITORY", repository);

    Assert.Equal(0, exitCode);
    // AdapterRAM and CurrentHorizontalResolution are never printed. The Matrox adapter's empty
    // resolution prints the inactive notice in its place, and the last adapter's empty
    // AdapterCompatibility prints as blank.
    Assert.Equal(
      "GPU Type: AMD\n\tAdapterCompatibility: Advanced Micro Devices, Inc.\n\tCaption: Radeon\n\tDescription: Radeon RX\n\tName: Radeon RX 6600\n\n" +
      "GPU Type: Unknown\n\tAdapterCompatibility: Matrox\n\tCaption: G200\n[This adapter is not currently active!]\n\tDescription: G200e\n\tName: Matrox G200e\n\n" +
      "GPU Type: Unknown\n\tAdapterCompatibility: \n\tName: Remote\n\n" +
      "Press any key to exit...", output);
  }
}
