/*
 * Stable device keys. Windows reports one device path in different cases from different APIs, so
 * a key ignores case and surrounding spaces.
 */
using System.Globalization;

namespace ZenraFen.Input;

public static class DeviceCatalog
{
    /// <summary>The source trimmed and upper-cased with the invariant culture.</summary>
    public static string Key(string source) => source.Trim().ToUpper(CultureInfo.InvariantCulture);
}
