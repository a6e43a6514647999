// Stands in for the Vesta fire-alarm panel's RS-485 line: a pseudo-terminal whose slave side
// (Path) a serial port client opens like a COM port.
using System.Runtime.InteropServices;
using System.Text;

namespace PanelStandIn;

public sealed class Pty
{
    private const int ORdWr = 2;
    private const int ONoCtty = 0x100;

    [DllImport("libc", SetLastError = true)] private static extern int posix_openpt(int flags);
    [DllImport("libc", SetLastError = true)] private static extern int grantpt(int fd);
    [DllImport("libc", SetLastError = true)] private static extern int unlockpt(int fd);
    [DllImport("libc", SetLastError = true)] private static extern int ptsname_r(int fd, byte[] buffer, nint length);
    [DllImport("libc", SetLastError = true)] private static extern int open(string path, int flags);
    [DllImport("libc", SetLastError = true)] private static extern nint read(int fd, byte[] buffer, nint count);
    [DllImport("libc", SetLastError = true)] private static extern nint write(int fd, byte[] buffer, nint count);
    [DllImport("libc", SetLastError = true)] private static extern int tcgetattr(int fd, byte[] termios);
    [DllImport("libc")] private static extern void cfmakeraw(byte[] termios);
    [DllImport("libc", SetLastError = true)] private static extern int tcsetattr(int fd, int action, byte[] termios);

    private readonly int master;

    public Pty()
    {
        master = posix_openpt(ORdWr | ONoCtty);
        if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0)
        {
            throw new IOException($"posix_openpt failed: {Marshal.GetLastWin32Error()}");
        }

        var name = new byte[256];
        ptsname_r(master, name, name.Length);
        Path = Encoding.ASCII.GetString(name, 0, Array.IndexOf(name, (byte)0));

        // The slave stays open here too, so the master never sees a hang-up between clients, and
        // is put in raw mode (no echo, no line editing).
        var slave = open(Path, ORdWr | ONoCtty);
        var termios = new byte[256];
        if (slave >= 0 && tcgetattr(slave, termios) == 0)
        {
            cfmakeraw(termios);
            tcsetattr(slave, 0, termios);
        }
    }

    public string Path { get; }

    public int Read(byte[] buffer)
    {
        while (true)
        {
            var count = (int)read(master, buffer, buffer.Length);
            if (count >= 0)
            {
                return count;
            }

            // EIO while no client has the slave open: wait for one.
            Thread.Sleep(50);
        }
    }

    public void Write(byte[] bytes) => write(master, bytes, bytes.Length);
}
