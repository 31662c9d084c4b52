// Stand-in for WMI (System.Management), a Windows host service that Mono leaves unimplemented.
// It answers "SELECT ... FROM <class>" from <class>.txt in the folder named by WMI_REPOSITORY:
// instances are separated by a blank line, each property is a Name=Value line in the
// instance's order, and a property with nothing after '=' has a null value.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
  public class ManagementObjectSearcher
  {
    private readonly string query;

    public ManagementObjectSearcher(string query)
    {
      this.query = query;
    }

    public ManagementObjectCollection Get()
    {
      string className = query.Substring(query.IndexOf(" FROM ", StringComparison.OrdinalIgnoreCase) + 6).Trim();
      string path = Path.Combine(Environment.GetEnvironmentVariable("WMI_REPOSITORY"), className + ".txt");
      var objects = new List<ManagementObject>();
      List<PropertyData> properties = null;

      foreach (string line in File.ReadAllLines(path))
      {
        if (line.Trim().Length == 0)
        {
          properties = null;
          continue;
        }

        if (properties == null)
        {
          properties = new List<PropertyData>();
          objects.Add(new ManagementObject(properties));
        }

        int separator = line.IndexOf('=');
        string value = line.Substring(separator + 1);
        properties.Add(new PropertyData(line.Substring(0, separator), value.Length == 0 ? null : value));
      }

      return new ManagementObjectCollection(objects);
    }
  }

  public class ManagementObjectCollection : IEnumerable
  {
    private readonly List<ManagementObject> objects;

    internal ManagementObjectCollection(List<ManagementObject> objects)
    {
      this.objects = objects;
    }

    public IEnumerator GetEnumerator()
    {
      return objects.GetEnumerator();
    }
  }

  public class ManagementObject
  {
    internal ManagementObject(List<PropertyData> properties)
    {
      Properties = properties;
    }

    public IEnumerable<PropertyData> Properties { get; }
  }

  public class PropertyData
  {
    internal PropertyData(string name, object value)
    {
      Name = name;
      Value = value;
    }

    public string Name { get; }
    public object Value { get; }
  }
}
