/*
 * Panel link: SendCommand writes without reading, and SendAndReceive returns the reply bytes.
 */
namespace TallaRen.Vesta.VestaSdk;

internal interface ICommander : IDisposable
{
    void SendCommand(List<byte> send, byte address);
    List<byte> SendAndReceive(List<byte> send, byte? answerCount = null);
}
