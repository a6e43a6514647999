/*
 * Runs the same request/reply exchange as the serial commander, but over a TCP socket to ip:port.
 * Each exchange gets at most three attempts, and each attempt reads at most three times. Open
 * creates the TcpClient lazily and creates a new one whenever the current one is not connected,
 * with 2-second send and receive timeouts. SendAndReceive, Send and TryRead follow the same
 * sequence and stopping rules as on the serial side, under a single lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading;

namespace TallaRen.Vesta.VestaSdk;

sealed class TcpCommander : ICommander
{
    private readonly string ip;
    private readonly int port;
    private ILogger logger;
    /// <summary>
    /// Not used by the socket; it only sizes the pauses after sending and between reads.
    /// </summary>
    private const int BaudRate = 9600;
    private readonly object comPortLock;
    /// <summary>
    /// Null until the first successful Open and replaced on each reconnect.
    /// </summary>
    private TcpClient? client;
    
    public TcpCommander(string ip, int port, ILogger logger)
    {
        this.ip = ip;
        this.port = port;
        this.logger = logger;
        comPortLock = new object();
    }

    public void SendCommand(List<byte> send, byte address)
    {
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
                logger.Debug("Write message: " + string.Join(", ", send) + " ");
                CheckConnect();
                Send(send.ToArray());
                var answer = TryRead(answerCount);
                result = answer != null ? answer.ToList() : new();
                logger.Debug("Read message: " + string.Join(", ", result));
                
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
            } while (result.Count != answerCount && count < 3);

            return result.Count == answerCount ? result : throw new SdkException(SdkException.ErrorTypes.WrongAnswer);
        }
    }

    public void Dispose()
    {
        // Does not take comPortLock, unlike the exchange methods.
        client?.Dispose();
    }
    
    private void Send(byte[] send)
    {
        // The null-forgiving operator relies on CheckConnect having succeeded first in
        // SendAndReceive.
        client!.Client.Send(send);
        Thread.Sleep(send.Length * 12 * 1000 / BaudRate);
    }
    

    private byte[] TryRead(byte? answerCount)
    {
        try
        {
            var tryi = 0;
            var result = new List<byte>();

            do
            {
                var part = Array.Empty<byte>();

                // An answerCount of 0 skips reading; the length check below then breaks at once
                // with an empty reply.
                if (answerCount != 0)
                {
                    // The buffer holds the expected count, or 131 bytes when unknown. Receive
                    // blocks until data arrives or the 2-second timeout throws, and GetRange keeps
                    // only the bytes actually received.
                    part = new byte[answerCount ?? 131];
                    var recived = client!.Client.Receive(part);
                    result.AddRange(part.ToList().GetRange(0, recived));
                    if (result.Count == 131)
                    {
                        Console.WriteLine();
                    }
                }

                
                if (answerCount != null && answerCount == result.Count)
                {
                    break;
                }
                
                if (answerCount == null && result.Any() && result.ToList().GetXor() == 0)
                {
                    break;
                }
                
                // Uses the buffer size, not the bytes received: 3 gives 3 ms, while 131 gives
                // 131*12*1000/9600 = 163 ms.
                var wait = part.Length * 12 * 1000 / BaudRate;
                Thread.Sleep(wait > 0 ? wait : 100);

                tryi++;

                // A short read keeps polling until the three reads are used up.
                if (answerCount != null && answerCount != result.Count)
                {
                    continue;
                }

                if (answerCount != null || result.ToList().GetXor() == 0)
                {
                    break;
                }
            } while (tryi < 3);

            return result.ToArray();
        }
        catch
        {
            return new List<byte>().ToArray();
        }
    }
    private void CheckConnect()
    {
        // Open is called every time and returns early when the client is still connected.
        if (!Open())
        {
            throw new SdkException(SdkException.ErrorTypes.ConnectionFailed);
        }
    }
    private bool Open()
    {
        try
        {
            if (client?.Connected ?? false)
            {
                return true;
            }

            // The TcpClient constructor connects immediately, so the timeouts below apply only to
            // later sends and receives.
            client?.Dispose();
            client = new TcpClient(ip, port);
            client.ReceiveTimeout = 2000;
            client.SendTimeout = 2000;
        }
        catch
        {
            // ignored
        }

        return client?.Connected ?? false;
    }
}
