/*
 * Declares line-based serial port operations: choosing a port, setting baud rate and timeouts,
 * opening, closing, reading and writing.
 */
using System.IO.Ports;
namespace ObdeTra;
public interface ISerialPort
{
    void Init(string portName);
    string[] GetPortNames();
    void SetBaudRate(double baudRate);
    void SetReadTimeout(double readTimeout);
    void SetWriteTimeout(double writeTimeout);
    bool Open();
    void Close();
    void WriteLine(string line);
    string ReadLine();
}
