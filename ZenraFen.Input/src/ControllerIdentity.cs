/*
 * Reads what a device path tells of a controller. SDL3's XInput backend names its devices
 * "XInput#N", N being the XInput user index.
 */
using System.Globalization;

namespace ZenraFen.Input;

public static class ControllerIdentity
{
    /// <summary>N for a path "XInput#N"; null for any other path, such as a HID path or "".</summary>
    public static int? XInputSlot(string path) =>
        path.StartsWith("XInput#", StringComparison.Ordinal) && int.TryParse(path.AsSpan(7), NumberStyles.None, CultureInfo.InvariantCulture, out var slot) ? slot : null;
}
