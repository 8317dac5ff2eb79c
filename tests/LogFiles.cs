namespace Welvitec.Tests;

/// <summary>
/// Where the logs of a product land, and their text read without holding them open.
/// </summary>
internal static class LogFiles
{
  public static string Folder(string product) =>
    Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Welvitec", product, "Logs");

  public static void Fresh(string product)
  {
    if (Directory.Exists(Folder(product))) Directory.Delete(Folder(product), true);
  }

  public static string Daily(string product, string name) =>
    Path.Combine(Folder(product), name + DateTime.Now.ToString("yyyyMMdd") + ".log");

  public static string Read(string path)
  {
    using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
    return new StreamReader(stream).ReadToEnd();
  }
}
