/*
 * Runs a minimal SMTP server on the loopback interface for the tests, starting the listener in the
 * constructor with a background loop that serves one connection at a time. Every command gets a
 * 250 reply except QUIT, which ends the session, and DATA, after which lines are collected up to a
 * lone "." and the joined text is queued in an unbounded channel. NextMessage returns queued
 * messages in arrival order and throws if none arrives within 20 seconds.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading.Channels;

namespace Controller.Tests;

/// <summary>
/// A local SMTP server that accepts every message and keeps its text for the tests to read.
/// </summary>
public sealed class SmtpSink : IDisposable
{
    /// <summary>
    /// Port 0 lets the system choose a free port, which Port reports once the listener has started.
    /// </summary>
    private readonly TcpListener _listener = new(IPAddress.Loopback, 0);
    private readonly Channel<string> _messages = Channel.CreateUnbounded<string>();

    public SmtpSink()
    {
        _listener.Start();
        // The accept loop is not awaited and keeps running until the listener is stopped.
        _ = AcceptAsync();
    }

    public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

    public async Task<string> NextMessage()
    {
        using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(20));
        return await _messages.Reader.ReadAsync(timeout.Token);
    }

    private async Task AcceptAsync()
    {
        while (true)
        {
            using var client = await _listener.AcceptTcpClientAsync();
            using var stream = client.GetStream();
            using var reader = new StreamReader(stream);
            using var writer = new StreamWriter(stream) { AutoFlush = true, NewLine = "\r\n" };
            await writer.WriteLineAsync("220 sink");
            string line;
            while ((line = await reader.ReadLineAsync()) != null)
            {
                if (line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase))
                {
                    await writer.WriteLineAsync("221 bye");
                    break;
                }
                if (!line.StartsWith("DATA", StringComparison.OrdinalIgnoreCase))
                {
                    await writer.WriteLineAsync("250 ok");
                    continue;
                }
                await writer.WriteLineAsync("354 go on");
                var body = new List<string>();
                while ((line = await reader.ReadLineAsync()) != "." && line != null)
                    body.Add(line);
                await _messages.Writer.WriteAsync(string.Join("\r\n", body));
                await writer.WriteLineAsync("250 queued");
            }
        }
    }

    public void Dispose() => _listener.Stop();
}
