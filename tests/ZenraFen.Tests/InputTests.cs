/*
 * Tests of the Input library that run without SDL: the hash check that guards every load, and the
 * key and XInput slot that Read gives each device.
 */
using ZenraFen.Input;

namespace ZenraFen.Tests;

public class InputTests
{
    [Fact]
    public void CatalogRefusesAnUnverifiedOrMissingLibrary()
    {
        var library = Path.GetTempFileName();
        try
        {
            File.WriteAllBytes(library, [0x7F, (byte)'E', (byte)'L', (byte)'F', 1, 2, 3]);
            Assert.Throws<InvalidDataException>(() => new ControllerCatalog(library));
        }
        finally { File.Delete(library); }
        Assert.Throws<FileNotFoundException>(() => new ControllerCatalog(library));
    }

    [Theory]
    [InlineData("XInput#2", 2)]
    [InlineData(@"\\?\HID#VID_045E&PID_028E#7&1a2b3c4d&0&0000#{4d1e55b2-f16f-11cf-88cb-001111000030}", null)]
    public void XInputSlotComesOnlyFromAnXInputPath(string path, int? slot) => Assert.Equal(slot, ControllerIdentity.XInputSlot(path));

    [Fact]
    public void KeyIgnoresCaseAndSurroundingSpaces() =>
        Assert.Equal(DeviceCatalog.Key(@"\\?\hid#vid_045e&pid_028e"), DeviceCatalog.Key(@"  \\?\HID#VID_045E&PID_028E "));
}
