using System;

using Velteto.BodeAnalyzer.Helper;

namespace Velteto.BodeAnalyzer.CommonDefs
{
    /// <summary>
    /// Definition of constants being used in several assemblies
    /// </summary>
    public abstract class MidLayerCommonDefs
    {
        #region Public and protected constant fields
		/// <summary>
		/// Application mutex name. This mutex is required to check if an application 
		/// has been already started. This would generally be coded using a system 
		/// global mutex which will be then created by the first calling application.
		/// This application will then no longer start as the mutex already exists.
		/// 
		/// Note: the mutex name is simply an arbitrary unique ID. By no means it 
		/// must be the exact application name or something like this.
		/// </summary>
		public const string BodeMutexName = "Velteto.Bode.Mutex.For.All.BodeDevice.Applications";	

        // Full scale
        public const double TWO_POW_16 = 65536;
        /// <summary>
        /// 2^32, the full scale of a 32-bit value; TWO_POW_16 is 2^16.
        /// </summary>
        public const double TWO_POW_32 = 4294967296.0;

        /// <summary>
        /// 0x1180 is 4480 samples.
        /// </summary>
        public const int SampleBufferSize = 0x1180;
        public const double DDSClockFreq = 25000000.0;
		/// <summary>
		/// 25 MHz / 1.953125 gives an ADC clock of 12.8 MHz.
		/// </summary>
		public const double ADCClockFreq = DDSClockFreq / 1.953125;
		/// <summary>
		/// UsNom and UsMax are static fields rather than constants, so they can be changed at run
		/// time.
		/// </summary>
		public static double UsNom = 2.0;

		public static double UsMax = 4.095;
        public const double UrefNom = 2.5;
        public const double Attn5Nom = 5.0;
        public const double Attn10Nom = 10.0;
        public const double Attn20Nom = 20.0;
        /// <summary>
        /// 10^0.5 is about 3.162, the amplitude ratio for 10 dB; Complex20dB uses 10, the ratio for
        /// 20 dB.
        /// </summary>
        public static Complex Complex10dB = new Complex(Math.Pow(10, 0.5));
        public static Complex Complex20dB = new Complex(10.0);

        public const double DDSUrefNom = 1.25;
        public const double DDSPowerNom = 11.0;

        public static Complex RShortNom = new Complex(-1);
        public const double TNom = 0.22; // Ft

        public const int MaxErrorRepetition = 3;

        public const ushort OverloadExecutionTime = 38; // T_OVERLOAD_EXCECUTION
        public const ushort DummyExecutionTime = 10; // T_DUMMY_EXCECUTION
        public const ushort DummyCommandLength = 5000; // CMD_LEN_DUMMY

		public const int SamplesIgnored = 21;

		public const double Alpha = 0.220691154;

		public const double HardwareCommandWriteTime = 60e-6; //60 µs;

        public const double ADCDelay = 350e-6; //350 µs;

        public const double ADCDelayIntMethod = 800e-6;

		/// <summary>
		/// Evaluates to 6.0 seconds.
		/// </summary>
		public const double FilterSettlingTime1Hz = 42.0 * 1 / 7;

		public const double FilterSettlingTime1HzNew = 1;

		public const double FilterIntMethodSettlingFactor = 2.8846153846153845e-05;

		public const int ETA_BODE = 5;
		public const int ETA_FRANALYZER = 3;
		public const int ETA_UNDEFINED = -1;

		public const int UIUpdateInterval = 500;
		public const int OverloadUpdateRate = 200;

		public const int HighFreqCheckOverLoadAfter = 10;        

        /// <summary>
        /// One millisecond is 10000 TimeSpan ticks of 100 ns, so ticks2msec is 20000.
        /// </summary>
        public const long ticks2msec = 2 * 10000;
        public const long ticks1msec = 1 * 10000;
		/// <summary>
		/// 8.5 * 1000 is 8500 ticks, which is 0.85 ms.
		/// </summary>
		public const long ticks0p85msec = (long)(8.5 * 1000);

        public const int CommandSamplesForDCCorrection = 10000;
        public const double MaxInputFrequencyADC = 22.7 * 1000;
        #endregion
    }
}
