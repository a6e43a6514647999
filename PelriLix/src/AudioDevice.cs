/*
 * Drives one BASS output device in two ways. A generator stream fills stereo float buffers with a
 * sine or noise signal through a callback. A one-shot player turns a float array into a mono
 * 16-bit sample and plays it. The constructor initialises the device and creates both handles. The
 * observable properties then steer them: Enable starts or stops the generator, and assigning
 * Buffer plays it when EnablePlaybackData is set. Procedure reads Frequency, Level and
 * SelectedTypeSignal on every call, so changes apply from the next buffer, and Free releases
 * everything and must come last.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using ManagedBass;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SolriTra;
using SyvaRa;

namespace PelriLix
{
    public partial class AudioDevice : ObservableObject
    {
        [ObservableProperty]
        private string name = "";
        [ObservableProperty]
        private double frequency = 1025;
        [ObservableProperty]
        private double frequencyMinimum;
        [ObservableProperty]
        private double frequencyMaximum = 96000;
        [ObservableProperty]
        private string levelUnits = "%";
        [ObservableProperty]
        private double level = 100;
        [ObservableProperty]
        private double levelMinimum;
        [ObservableProperty]
        private double levelMaximum = 100;
        /// <summary>
        /// Multiplier applied to each processed sample just before it is truncated to a 16-bit
        /// value.
        /// </summary>
        [ObservableProperty]
        private double levelPlaybackData = 100;
        [ObservableProperty]
        private bool enable;
        [ObservableProperty]
        private bool enablePlaybackData;
        [ObservableProperty]
        TypeSignalGeneratorLf _selectedTypeSignal = TypeSignalGeneratorLf.Sin;
        [ObservableProperty]
        private bool isSin = true;
        [ObservableProperty]
        List<Tuple<TypeFilterPlaybackdData, string>> listFilters = new List<Tuple<TypeFilterPlaybackdData, string>>()
        {
            TupleFilterPlaybackdData.None,
            TupleFilterPlaybackdData.Butterworth,
        };
        [ObservableProperty]
        Tuple<TypeFilterPlaybackdData, string> filter = TupleFilterPlaybackdData.None;
        [ObservableProperty]
        double frequencyFilter = 3400;
        [ObservableProperty]
        private bool isAviableFrequencyFilter;
        [ObservableProperty]
        float[] buffer = new float[0];
        /// <summary>
        /// Duration in seconds that OnBufferChanged passes to PlaybackData.
        /// </summary>
        [ObservableProperty]
        private double time = 1;

        public DeviceInfo Info { get; private set; }

        int handleGeneratorLF;
        /// <summary>
        /// After the first PlaybackData call this holds the playing channel, while
        /// handleSamplePlaybackData keeps the sample itself so it can be freed.
        /// </summary>
        int handlePlaybackData;
        int handleSamplePlaybackData;
        BassInfo bassInfo;

        int deviceNumber;
        readonly Random random = new Random();

        public AudioDevice(int number)
        {
            deviceNumber = number;
            Info = Bass.GetDeviceInfo(deviceNumber);
            Name = Info.Name;
            this.Info = this.Info;
            // Initialising at 44100 comes before GetInfo, so bassInfo.SampleRate reports the rate
            // actually obtained, and both handles below use it.
            Bass.Init(deviceNumber, 44100);
            UpdateBassInfo();
            // The stream is stereo float and pulls its data from Procedure whenever BASS needs
            // more.
            handleGeneratorLF = Bass.CreateStream(bassInfo.SampleRate, 2, BassFlags.Float, Procedure);
            // Both fields start on the same sample, so Free and the next PlaybackData always have
            // a sample handle to release.
            handlePlaybackData = handleSamplePlaybackData = Bass.CreateSample(bassInfo.SampleRate, bassInfo.SampleRate, 2, 1, BassFlags.Default);
            Bass.ChannelSetDevice(handleGeneratorLF, deviceNumber);
            Bass.ChannelSetDevice(handlePlaybackData, deviceNumber);
            Bass.PlaybackBufferLength = 500; //буффер для одноканального отклика
        }

        /// <summary>
        /// Enable is the only switch for the generator; Free relies on setting it false to stop the
        /// stream.
        /// </summary>
        partial void OnEnableChanged(bool value)
        {
            if (value)
                StartGeneratorLF();
            else
                StopGeneratorLF();
        }

        partial void OnSelectedTypeSignalChanged(TypeSignalGeneratorLf value)
        {
            IsSin = value.Type == TypeSignalGeneratorLf.Types.Sin;
        }

        partial void OnFilterChanged(Tuple<TypeFilterPlaybackdData, string> value)
        {
            IsAviableFrequencyFilter = value.Item1 != TypeFilterPlaybackdData.None;
        }

        /// <summary>
        /// Playback happens only as a side effect of assigning a new array, and only while
        /// EnablePlaybackData is true.
        /// </summary>
        partial void OnBufferChanged(float[] value)
        {
            if (EnablePlaybackData)
                PlaybackData(value, Time);
        }

        /// <summary>
        /// Воспроизведение звука в заданном устройстве
        /// </summary>
        /// <param name="data"></param>
        /// <param name="time"></param>
        /// <param name="kof"></param>
        public void PlaybackData(float[] data, double time = 1, float kof = 1)
        {
            // Device 0 is skipped, so calls for it do nothing.
            if (deviceNumber > 0)
            {
                // For example, 44100 Hz and time 0.5 give 22050 samples; the input is resampled to
                // exactly this length whatever its own size.
                int length = (int)Math.Round(bassInfo.SampleRate * time);
                var buffer = Tools.ArrayResizeUsingInterpolate(data, length, true);
                switch (this.Filter.Item1)
                {
                    case TypeFilterPlaybackdData.None: break;
                    case TypeFilterPlaybackdData.Butterworth:
                        buffer = Tools.Butterworth(buffer, bassInfo.SampleRate, FrequencyFilter); break;
                }
                buffer = Tools.AutoGain(buffer, 50);
                short[] buffer2 = new short[length];
                for (int i = 0; i < length; i++)
                    buffer2[i] = (short)(buffer[i] * this.LevelPlaybackData);
                // Example: MinBufferLength 20 gives 31, while an unknown value (0 or less) gives
                // 41.
                Bass.PlaybackBufferLength = bassInfo.MinBufferLength <= 0 ? 10 * 4 + 1 : 10 + bassInfo.MinBufferLength + 1;
                // The previous sample is released before a new one replaces it, so each device
                // holds a single playback sample.
                Bass.SampleFree(handleSamplePlaybackData);
                handlePlaybackData = handleSamplePlaybackData = Bass.CreateSample(length, bassInfo.SampleRate, 1, 1, BassFlags.Default);
                Bass.ChannelSetDevice(handlePlaybackData, deviceNumber);
                Bass.SampleSetData(handlePlaybackData, buffer2);
                // From here handlePlaybackData is the channel returned for the sample, and
                // handleSamplePlaybackData still refers to the sample.
                handlePlaybackData = Bass.SampleGetChannel(handlePlaybackData);
                this.UpdateBassInfo();
                Bass.ChannelPlay(handlePlaybackData, true);
            }
        }
        /// <summary>
        /// Освобождение ресурсов 
        /// </summary>
        public void Free()
        {
            // Setting Enable runs OnEnableChanged, which stops the generator before its stream is
            // freed below.
            Enable = false;
            EnablePlaybackData = false;
            Bass.Stop();
            Bass.ChannelStop(handlePlaybackData);
            Bass.ChannelStop(handleGeneratorLF);
            Bass.StreamFree(handleGeneratorLF);
            Bass.SampleFree(handleSamplePlaybackData);
            Bass.PlaybackBufferLength = 500; //буффер для одноканального отклика
            Bass.Free();
        }

        private void UpdateBassInfo()
        {
            Bass.GetInfo(out bassInfo);
        }

        public void GetError()
        {
            var error = Bass.LastError;
        }

        /// <summary>
        /// Position, in interleaved float indices, where the next callback continues the sine so
        /// buffers join without a phase jump.
        /// </summary>
        double lastK = 0d;

        public void StopGeneratorLF()
        {
            Bass.ChannelStop(handleGeneratorLF);
        }

        public void StartGeneratorLF()
        {
            // Resetting makes each start begin at phase zero.
            lastK = 0;
            Bass.ChannelPlay(handleGeneratorLF, true);
        }
        private int Procedure(int Handle, nint Ptr, int Length, nint User)
        {
            // Length is in bytes; each float takes 4, so 4096 bytes give 1024 floats, or 512
            // stereo frames.
            int floatsize = (int)Math.Round(Length / 4.0);
            float[] buffer = new float[floatsize];
            switch (SelectedTypeSignal.Type)
            {
                case TypeSignalGeneratorLf.Types.Sin:
                    double v = 0;
                    // x steps over left/right pairs, and both channels receive the same value.
                    for (int x = 0; x < buffer.Length - 1; x += 2)
                    {
                        v = lastK + x;
                        // Because v advances by 2 per frame, the angle advances by
                        // 2π·Frequency/SampleRate per frame; at 1025 Hz and 44100 Hz that is about
                        // 0.146 rad.
                        buffer[x + 1] = buffer[x] = (float)(Math.Sin(Math.PI * v * this.Frequency / bassInfo.SampleRate) * (Level / 100));
                    }
                    double k = lastK = v + 2;
                    // divK is 100 periods measured in index units, so subtracting it shifts the
                    // angle by 100π, a whole number of turns. This keeps lastK small without
                    // changing the waveform; 44100/1025·100 ≈ 4302.4.
                    var divK = bassInfo.SampleRate / Frequency * 100;
                    while (k > divK)
                    {
                        lastK -= divK;
                        k = lastK;
                    }
                    break;

                case TypeSignalGeneratorLf.Types.Noise:
                    double a = 0;
                    double sigma = 1;
                    // One value per stereo frame from Tools.GaussMethod (arguments 0 and 1),
                    // scaled by Level as a percentage.
                    double[] doubles = Tools.GaussMethod(a, sigma, buffer.Length / 2);
                    for (int x = 0; x < buffer.Length - 1; x += 2)
                    {
                        buffer[x + 1] = buffer[x] = (float)(doubles[x / 2] * (Level / 100));
                    }
                    break;
            }

            // The whole requested length is always filled and returned, so the stream never
            // signals its end.
            Marshal.Copy(buffer, 0, Ptr, floatsize);
            return Length;
        }
    }
}
