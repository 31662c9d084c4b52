/*
 * Queries WMI for every Win32_VideoController instance and prints, for each adapter, a vendor
 * label and a few descriptive properties, with a blank line after each adapter. Each property is
 * passed in turn to both helpers, so output follows WMI's property order rather than the order of
 * the relevant-names list.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace GPUDetector
{
  internal class GPUDetector
  {
    private static void Main(string[] args)
    {
      ManagementObjectSearcher objSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");
      ManagementObjectCollection objCollection = objSearcher.Get();

      foreach (ManagementObject gpu in objCollection)
      {
        foreach (PropertyData property in gpu.Properties)
        {
          DetectGPUCompatability(property);
          EnumerateRelevantGPUProperties(property);
        }

        Console.WriteLine();
      }

      Console.Write("Press any key to exit...");
      Console.ReadKey();
    }

    private static void DetectGPUCompatability(PropertyData property)
    {
      if (property.Name == "AdapterCompatibility")
      {
        Console.Write("GPU Type: ");

        // A missing vendor value becomes null and falls to Unknown; matching is exact and
        // case-sensitive, so "NVIDIA Corporation" would also print Unknown.
        switch (property.Value?.ToString())
        {
          case "NVIDIA":
            Console.WriteLine("NVIDIA");
            break;
          case "Advanced Micro Devices, Inc.":
            Console.WriteLine("AMD");
            break;
          case "Intel Corporation":
            Console.WriteLine("Intel");
            break;
          default:
            Console.WriteLine("Unknown");
            break;
        }
      }
    }

    private static void EnumerateRelevantGPUProperties(PropertyData property)
    {
      List<string> relevantPropertyNames = new List<string>
        {
          "AdapterCompatibility",
          "Caption",
          "Description",
          "Name"
        };

      // A null current resolution is taken to mean an inactive adapter; the resolution value
      // itself is never printed.
      if (property.Name == "CurrentHorizontalResolution")
      {
        if (property.Value == null)
        {
          Console.WriteLine("[This adapter is not currently active!]");
          return;
        }

        return;
      }

      else if (!relevantPropertyNames.Contains(property.Name))
      {
        return;
      }

      Console.WriteLine($"\t{ property.Name}: { property.Value}");
    }
  }
}
