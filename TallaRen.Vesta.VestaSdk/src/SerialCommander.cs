/*
 * Exchanges byte frames with a device over a serial port at 9600 baud. All port traffic runs under
 * one lock, so exchanges from different threads never interleave. SendAndReceive opens the port on
 * demand through CheckConnect, writes with Send and polls the reply with TryRead, repeating up to
 * ten times. With an expected length it stops when the reply has that many bytes. With no length
 * it returns the first reply whose GetXor is zero, and otherwise throws WrongAnswer. SendCommand
 * requires a 3-byte reply equal to CommandHelper.PackageResponse for the address.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace TallaRen.Vesta.VestaSdk;

sealed class SerialCommander : ICommander
{
    private ILogger logger;
    /// <summary>
    /// Also used to estimate wire time, counting 12 bit times per byte.
    /// </summary>
    private const int BaudRate = 9600;
    /// <summary>
    /// Shared by SendAndReceive and Dispose so the port is never closed mid-exchange.
    /// </summary>
    private readonly object comPortLock;
    private readonly SerialPort serial;
    
    public SerialCommander(string port, ILogger logger)
    {
        this.logger = logger;
        comPortLock = new object();
        serial = new SerialPort(port, BaudRate);
    }

    public void Dispose()
    {
        try
        {
            lock (comPortLock)
            {
                serial.Close();
            }
        }
        catch (Exception ex)
        {
            logger.Exception(ex);
        }
    }

    public void SendCommand(List<byte> send, byte address)
    {
        // Asking for exactly 3 bytes means a reply of the wrong length throws inside
        // SendAndReceive before this comparison.
        if (!SendAndReceive(send, 3).SequenceEqual(CommandHelper.PackageResponse(address)))
        {
            throw new SdkException(SdkException.ErrorTypes.WrongAnswer);
        }
    }

    public List<byte> SendAndReceive(List<byte> send, byte? answerCount = null)
    {
        lock (comPortLock)
        {
            var count = 0;
            List<byte> result;

            do
            {
                logger.Debug("Write message: " + Convert.ToHexString(send.ToArray()) + " ");
                CheckConnect();
                Send(send.ToArray());
                var answer = TryRead(answerCount);
                result = answer != null ? answer.ToList() : new();
                logger.Debug("Read message: " + string.Join(", ", result));
                
                // With no expected length, a zero GetXor counts as success and ends the exchange
                // at once.
                if (!answerCount.HasValue && (answer == null || answer.ToList().GetXor() == 0))
                {
                    return result;
                }
                else
                {
                    if (count > 0)
                    {
                        logger.Warn($"Try get answer {count + 1}: {string.Join(", ", send)}");
                    }
                    
                    count++;
                }
            } while (result.Count != answerCount && count < 10);

            // For a null answerCount this comparison is always false, so reaching here throws.
            return result.Count == answerCount ? result : throw new SdkException(SdkException.ErrorTypes.WrongAnswer);
        }
    }

    private void Send(byte[] send)
    {
        // Discarding leftovers keeps stale bytes from an earlier reply from being read as this
        // one.
        serial.DiscardInBuffer();
        serial.DiscardOutBuffer();
        
        serial.Write(send, 0, send.Length);
        // Waits roughly for the frame to leave the wire; 10 bytes gives 10*12*1000/9600 = 12 ms
        // after integer division.
        Thread.Sleep(send.Length * 12 * 1000 / BaudRate);
    }

    private void CheckConnect()
    {
        if (!serial.IsOpen)
        {
            if (!Open())
            {
                throw new SdkException(SdkException.ErrorTypes.ConnectionFailed);
            }
        }
    }
    

    private byte[] TryRead(byte? answerCount)
    {
        try
        {
            var tryi = 0;
            var result = new List<byte>();

            do
            {
                // Takes only what is already buffered, so part may be empty.
                var part = new byte[serial.BytesToRead];
                serial.Read(part, 0, part.Length);
                result.AddRange(part);

                if (answerCount != null && answerCount == result.Count)
                {
                    break;
                }
                
                if (answerCount == null && result.Any() && result.ToList().GetXor() == 0)
                {
                    break;
                }
                
                // Scaled to the bytes just read, with 100 ms when that rounds to zero; 5 bytes
                // gives 6 ms, 0 bytes gives 100 ms.
                var wait = part.Length * 12 * 1000 / BaudRate;
                Thread.Sleep(wait > 0 ? wait : 100);

                tryi++;

                // With a fixed length, polling continues; a reply that grew past that length never
                // matches and runs out the ten polls.
                if (answerCount != null && answerCount != result.Count)
                {
                    continue;
                }

                if (answerCount != null || result.ToList().GetXor() == 0)
                {
                    break;
                }
            } while (tryi < 10);

            return result.ToArray();
        }
        catch
        {
            // Any read error yields an empty reply, which the caller treats as a failed attempt.
            return new List<byte>().ToArray();
        }
    }

    private bool Open()
    {
        try
        {
            if (serial.IsOpen)
            {
                return true;
            }

            serial.Open();
        }
        catch
        {
            // ignored
        }

        return serial.IsOpen;
    }
}
