// Stand-in for Adlink DASK (the driver of Adlink PCI data-acquisition cards), which is not served
// here and has no card on this machine. It holds only what SolriTra's Adlink9527l calls: no card is
// ever registered, so every call answers with the no-card error code.
namespace Adlink
{
    public static class DASK
    {
        public const short NoError = 0;
        public const short ErrorInvalidCardNumber = -1;
        public const short ErrorCardNotRegistered = -2;

        public const ushort PCI_9527 = 0x9527;

        public static short Register_Card(ushort cardType, ushort cardNumber) => ErrorInvalidCardNumber;

        public static short Release_Card(ushort card) => ErrorCardNotRegistered;

        public static short AI_ContReadChannel(ushort card, ushort channel, double range, double[] buffer, uint count, double sampleRate) => ErrorCardNotRegistered;

        public static short AO_ContWriteChannel(ushort card, ushort channel, double range, double[] buffer, uint count, double sampleRate) => ErrorCardNotRegistered;

        public static short AO_ContStop(ushort card) => ErrorCardNotRegistered;

        public static short AI_ContStop(ushort card) => ErrorCardNotRegistered;
    }
}
