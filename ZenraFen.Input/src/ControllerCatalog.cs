/*
 * Loads a native SDL library only after its SHA-256 hash matches a fixed value, binds the needed
 * exports as delegates, and starts one subsystem. Each Read refreshes the joystick list and turns
 * every listed id into an InputDevice. A handle per id stays open across calls so its connection
 * state can be queried, and handles for ids no longer listed are closed. Dispose closes the
 * remaining handles, shuts the subsystem down and unloads the library, and Read throws after that.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography;

namespace ZenraFen.Input;

public enum ControllerConnection { Unknown, Wired, Wireless }

public enum ControllerFamily
{
    Unknown, Standard, Xbox360, XboxOne, PlayStation3, DualShock4, DualSense, SwitchPro,
    JoyConLeft, JoyConRight, JoyConPair, GameCube, Steam
}

public sealed class ControllerCatalog : IDisposable
{
    /// <summary>
    /// Upper-case hex with no separators, the same form Convert.ToHexString returns, so a plain
    /// string comparison decides the match.
    /// </summary>
    public const string LibrarySha256 = "2B4B128D8D510CC2D442693CF848C050D700D43DC667AFE9E5FD82B0570D667E";
    private readonly nint library;
    private bool disposed;
    private readonly Update update;
    private readonly Enumerate enumerate;
    private readonly StringForId nameForId;
    private readonly StringForId pathForId;
    private readonly Free free;
    private readonly Quit quit;
    private readonly TypeForId type;
    private readonly IsGamepad isGamepad;
    private readonly Open open;
    private readonly Close close;
    private readonly ConnectionForHandle connection;
    /// <summary>
    /// Open joystick handles keyed by device id, owned by this instance; a device is opened once
    /// and reused by later Read calls until it disappears or Dispose runs.
    /// </summary>
    private readonly Dictionary<uint, nint> opened = [];
    /// <summary>
    /// NativeLibrary.GetExport throws when a name is missing, so a library lacking any bound export
    /// makes the constructor fail.
    /// </summary>
    private T Function<T>(string name) where T : Delegate => Marshal.GetDelegateForFunctionPointer<T>(NativeLibrary.GetExport(library, name));
    private static nint VerifiedLibrary(string library)
    {
        // The whole file is hashed and the stream closed before the library is loaded by its full
        // path.
        using (var file = File.OpenRead(library))
        {
            if (Convert.ToHexString(SHA256.HashData(file)) != LibrarySha256) throw new InvalidDataException("The controller-name library does not match the verified SDL release.");
        }
        return NativeLibrary.Load(Path.GetFullPath(library));
    }

    public ControllerCatalog(string verifiedLibrary)
    {
        library = VerifiedLibrary(verifiedLibrary);
        var init = Function<Init>("SDL_InitSubSystem");
        quit = Function<Quit>("SDL_QuitSubSystem");
        update = Function<Update>("SDL_UpdateJoysticks");
        enumerate = Function<Enumerate>("SDL_GetJoysticks");
        nameForId = Function<StringForId>("SDL_GetJoystickNameForID");
        pathForId = Function<StringForId>("SDL_GetJoystickPathForID");
        free = Function<Free>("SDL_free");
        type = Function<TypeForId>("SDL_GetRealGamepadTypeForID");
        isGamepad = Function<IsGamepad>("SDL_IsGamepad");
        open = Function<Open>("SDL_OpenJoystick");
        close = Function<Close>("SDL_CloseJoystick");
        connection = Function<ConnectionForHandle>("SDL_GetJoystickConnectionState");
        // A zero result means failure; the library is freed here because a throwing constructor
        // leaves no object for Dispose to run on.
        if (init(0x2000) == 0)
        {
            NativeLibrary.Free(library);
            throw new InvalidOperationException("Controller names are unavailable.");
        }
    }

    public IReadOnlyList<InputDevice> Read()
    {
        ObjectDisposedException.ThrowIf(disposed, this);
        // Refreshing first makes the id list below reflect devices attached or removed since the
        // last call.
        update();
        var pointer = enumerate(out var count);
        // A null array needs no free, so this returns before the try block whose finally frees it.
        if (pointer == 0) return [];
        try
        {
            // A count outside 0 to 64 yields an empty list; the array is still freed by the
            // finally block.
            if (count is < 0 or > 64) return [];
            var result = new List<InputDevice>();
            for (var index = 0; index < count; index++)
            {
                // Ids are 32-bit entries, so the entry at index 2 starts at byte offset 8.
                var id = (uint)Marshal.ReadInt32(pointer, index * sizeof(int));
                var name = Marshal.PtrToStringUTF8(nameForId(id)) ?? "Controller";
                var path = Marshal.PtrToStringUTF8(pathForId(id)) ?? "";
                var rawType = type(id);
                var connectionState = ControllerConnection.Unknown;
                // A failed open is not cached, so that id is retried on the next Read and reports
                // Unknown until it opens.
                if (!opened.TryGetValue(id, out var joystick))
                {
                    joystick = open(id);
                    if (joystick != 0) opened[id] = joystick;
                }
                if (joystick != 0) connectionState = connection(joystick) switch { 1 => ControllerConnection.Wired, 2 => ControllerConnection.Wireless, _ => ControllerConnection.Unknown };
                // The key comes from the device path when there is one; otherwise from name and
                // id, for example "Pad:7".
                result.Add(new InputDevice(DeviceCatalog.Key(path.Length > 0 ? path : $"{name}:{id}"), InputKind.Controller,
                    name, [], ControllerIdentity.XInputSlot(path), rawType is >= 0 and <= (int)ControllerFamily.Steam ? (ControllerFamily)rawType : ControllerFamily.Unknown, connectionState, isGamepad(id) != 0));
            }
            // The ids are read a second time to find which cached handles belong to devices that
            // are gone.
            var present = Enumerable.Range(0, count).Select(index => (uint)Marshal.ReadInt32(pointer, index * sizeof(int))).ToHashSet();
            // The keys are copied with ToArray because removing entries while enumerating the
            // dictionary would throw.
            foreach (var id in opened.Keys.Where(id => !present.Contains(id)).ToArray()) { close(opened[id]); opened.Remove(id); }
            return result;
        }
        finally { free(pointer); }
    }

    public void Dispose()
    {
        if (disposed) return;
        disposed = true;
        // Handles are closed before the subsystem quits, and the library is unloaded last because
        // every bound delegate points into it.
        foreach (var handle in opened.Values) close(handle);
        opened.Clear();
        quit(0x2000);
        NativeLibrary.Free(library);
    }

    /// <summary>
    /// Signatures of the bound exports, all called with the C calling convention.
    /// </summary>
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate byte Init(uint flags);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void Quit(uint flags);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void Update();
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate nint Enumerate(out int count);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate nint StringForId(uint id);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void Free(nint pointer);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int TypeForId(uint id);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate byte IsGamepad(uint id);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate nint Open(uint id);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate void Close(nint handle);
    [UnmanagedFunctionPointer(CallingConvention.Cdecl)] private delegate int ConnectionForHandle(nint handle);
}
