// Stand-in for ManagedBass (the .NET wrapper of the BASS sound library), which is not served here.
// It is a plain sound-device stand-in: device 0 is BASS's "no sound" device and device 1 a silent
// output. A playing stream pulls its samples from the program's StreamProcedure at the device's
// rate, as a real card would, and the samples go nowhere.
using System.Runtime.InteropServices;

namespace ManagedBass
{
    [Flags]
    public enum BassFlags { Default = 0, Float = 256 }

    public enum Errors { OK = 0, Init = 8, Handle = 5, Device = 23 }

    public delegate int StreamProcedure(int Handle, IntPtr Buffer, int Length, IntPtr User);

    public struct DeviceInfo
    {
        public string Name { get; set; }
        public bool IsEnabled { get; set; }
    }

    public struct BassInfo
    {
        public int SampleRate { get; set; }
        public int MinBufferLength { get; set; }
    }

    public static class Bass
    {
        private const int OutputRate = 48000;
        private static readonly string[] DeviceNames = { "No sound", "Stand-in output" };
        private static readonly Dictionary<int, Channel> channels = new();
        private static int nextHandle = 1;
        private static int initDevice = -1;

        private sealed class Channel
        {
            public StreamProcedure Procedure;
            public int Frequency;
            public int Chans;
            public short[] Data;
            public CancellationTokenSource Playing;
        }

        public static int DeviceCount => DeviceNames.Length;

        public static Errors LastError { get; private set; }

        public static int PlaybackBufferLength { get; set; } = 500;

        public static DeviceInfo GetDeviceInfo(int device) =>
            new DeviceInfo { Name = DeviceNames[device], IsEnabled = true };

        /// <summary>
        /// This stub always succeeds and ignores the frequency. BASS's Init instead fails when it
        /// is already initialized or when it is given a device that does not exist.
        /// </summary>
        public static bool Init(int device = -1, int frequency = 44100)
        {
            initDevice = device;
            LastError = Errors.OK;
            return true;
        }

        public static bool GetInfo(out BassInfo info)
        {
            info = new BassInfo { SampleRate = OutputRate, MinBufferLength = 10 };
            LastError = initDevice < 0 ? Errors.Init : Errors.OK;
            return initDevice >= 0;
        }

        public static int CreateStream(int frequency, int chans, BassFlags flags, StreamProcedure procedure, IntPtr user = default) =>
            Add(new Channel { Procedure = procedure, Frequency = frequency, Chans = chans });

        public static int CreateSample(int length, int frequency, int chans, int max, BassFlags flags) =>
            Add(new Channel { Frequency = frequency, Chans = chans, Data = new short[length] });

        public static bool SampleSetData(int handle, short[] buffer)
        {
            if (!channels.TryGetValue(handle, out var channel)) return Fail(Errors.Handle);
            channel.Data = (short[])buffer.Clone();
            return true;
        }

        public static int SampleGetChannel(int sample) =>
            channels.TryGetValue(sample, out var channel) ? Add(new Channel { Frequency = channel.Frequency, Chans = channel.Chans, Data = channel.Data }) : 0;

        public static bool ChannelSetDevice(int handle, int device) =>
            channels.ContainsKey(handle) && device < DeviceNames.Length || Fail(Errors.Device);

        public static bool ChannelPlay(int handle, bool restart = false)
        {
            if (!channels.TryGetValue(handle, out var channel)) return Fail(Errors.Handle);
            channel.Playing?.Cancel();
            channel.Playing = new CancellationTokenSource();
            if (channel.Procedure != null)
                _ = Pull(handle, channel, channel.Playing.Token);
            return true;
        }

        public static bool ChannelStop(int handle)
        {
            if (!channels.TryGetValue(handle, out var channel)) return Fail(Errors.Handle);
            channel.Playing?.Cancel();
            return true;
        }

        public static bool Stop()
        {
            foreach (var channel in channels.Values) channel.Playing?.Cancel();
            return true;
        }

        public static bool StreamFree(int handle) => Free(handle);

        public static bool SampleFree(int handle) => Free(handle);

        public static bool Free()
        {
            Stop();
            channels.Clear();
            initDevice = -1;
            return true;
        }

        private static bool Free(int handle)
        {
            ChannelStop(handle);
            return channels.Remove(handle) || Fail(Errors.Handle);
        }

        private static int Add(Channel channel)
        {
            int handle = nextHandle++;
            channels[handle] = channel;
            LastError = Errors.OK;
            return handle;
        }

        private static bool Fail(Errors error)
        {
            LastError = error;
            return false;
        }

        // Pulls 20 ms of float samples at a time from the procedure, at the stream's rate.
        private static async Task Pull(int handle, Channel channel, CancellationToken token)
        {
            // The buffer size here always assumes float samples, whatever flags the stream was
            // created with, whereas BASS gives 16-bit samples unless the float flag is set. The
            // procedure's return value is ignored, so a stream never ends by itself, as it does in
            // BASS when the procedure returns the end flag.
            int length = channel.Frequency / 50 * channel.Chans * sizeof(float);
            IntPtr buffer = Marshal.AllocHGlobal(length);
            try
            {
                while (!token.IsCancellationRequested)
                {
                    channel.Procedure(handle, buffer, length, IntPtr.Zero);
                    await Task.Delay(20, CancellationToken.None);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
