/*
 * One input device as ControllerCatalog reports it: a stable key, its kind and name, other names
 * of the same device, its XInput slot where it has one, and what SDL tells of its family,
 * connection and gamepad mapping.
 */
namespace ZenraFen.Input;

public sealed record InputDevice(string Key, InputKind Kind, string Name, IReadOnlyList<string> Aliases, int? XInputSlot,
    ControllerFamily Family, ControllerConnection Connection, bool IsGamepad);
