using MisaVia.Delegates;
using MisaVia.Protocol;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Runtime.CompilerServices;
using System.Threading;

// The tests feed received bytes through Receive: Mono's SerialPort cannot open a pseudo-terminal.
[assembly: InternalsVisibleTo("MD2400SA.Tests")]

namespace MisaVia
{
    /// <summary>
    /// The link to the panel on a serial port. Requests wait in a queue and only the first is on
    /// the wire: it stays there until the check function accepts a received frame, or until its
    /// timeout has passed once more than its retries allow. A request without reply codes leaves
    /// the queue once written. Frames run from the start to the stop byte, the CRC before the
    /// stop byte. Events and callbacks are posted to the synchronization context given (called
    /// directly without one).
    /// </summary>
    public class SerialProtocol
    {
        // Timeouts are in seconds (003 Md2400sa: timeOutInterval 10 s, COM_TIMING 5); the unit is not derivable.
        private const int DEFAULT_TIMEOUT = 5;
        private const int DEFAULT_RETRIES = 0;
        // Milliseconds a read waits before looking again whether the port was closed.
        private const int READ_TIMEOUT = 100;
        private const int WRITE_TIMEOUT = 2000;

        private class Request
        {
            public SendValue Value;
            public int Timeout;
            public int Retries;
            public Action<List<byte>> TimeoutCallBack;
            public Action<List<byte>> RetryCallBack;
        }

        private readonly SynchronizationContext mContext;
        private readonly Func<List<byte>, SendValue, bool> mCheck;
        private readonly byte mStart;
        private readonly byte mStop;
        private readonly bool mHandshake;
        private readonly object mLock = new object();
        private readonly Queue<Request> mQueue = new Queue<Request>();
        private readonly List<byte> mFrame = new List<byte>();
        private bool mInFrame;
        private SerialPort mPort;
        private Timer mTimer;
        // Changes whenever the timer is set or stopped, so a late tick of an old one does nothing.
        private int mTicket;
        private int mAttempts;

        public event VoidGeneric<SerialProtocolEventArgs> PacketReceived = (s, e) => { };
        public event VoidGeneric<SerialProtocolEventArgs> PacketSend = (s, e) => { };
        public event VoidGeneric<SerialProtocolEventArgs> PortError = (s, e) => { };
        public event VoidGeneric<SerialProtocolEventArgs> CorruptData = (s, e) => { };
        public event VoidGeneric<SerialProtocolEventArgs> CrcError = (s, e) => { };

        /// <summary>
        /// handshake: RTS/CTS flow control on the port (the callers pass false; the meaning of
        /// this flag is not derivable, this is the plainest one for a serial link).
        /// </summary>
        public SerialProtocol(SynchronizationContext context, Func<List<byte>, SendValue, bool> check, byte start, byte stop, bool handshake)
        {
            mContext = context;
            mCheck = check;
            mStart = start;
            mStop = stop;
            mHandshake = handshake;
        }

        public bool IsOpen
        {
            get
            {
                lock (mLock)
                    return mPort != null && mPort.IsOpen;
            }
        }

        /// <summary>
        /// Requests queued, the one on the wire included.
        /// </summary>
        public int PacketCount
        {
            get
            {
                lock (mLock)
                    return mQueue.Count;
            }
        }

        public static string[] GetComPorts()
        {
            return SerialPort.GetPortNames();
        }

        public bool Open(string port, int baud)
        {
            lock (mLock)
            {
                ClosePort();
                try
                {
                    SerialPort serial = new SerialPort(port, baud, Parity.None, 8, StopBits.One)
                    {
                        Handshake = mHandshake ? Handshake.RequestToSend : Handshake.None,
                        ReadTimeout = READ_TIMEOUT,
                        WriteTimeout = WRITE_TIMEOUT
                    };
                    serial.Open();
                    mPort = serial;
                    new Thread(Read) { IsBackground = true }.Start(serial);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Closes the port and drops the queue; dropped requests are reported once as Canceled.
        /// </summary>
        public void Stop()
        {
            lock (mLock)
            {
                bool dropped = mQueue.Count > 0;
                StopTimer();
                mQueue.Clear();
                ClosePort();
                if (dropped)
                    Raise(PortError, new SerialProtocolEventArgs(new List<byte>(), SerialProtocolEventArgs.SerialProtocolState.Canceled));
            }
        }

        /// <summary>
        /// Drops the queued requests, without callbacks, and every byte not yet handled.
        /// </summary>
        public void ClearBuffer()
        {
            lock (mLock)
            {
                StopTimer();
                mQueue.Clear();
                mFrame.Clear();
                mInFrame = false;
                if (mPort != null && mPort.IsOpen)
                {
                    try
                    {
                        mPort.DiscardInBuffer();
                        mPort.DiscardOutBuffer();
                    }
                    catch (Exception ex)
                    {
                        Fail(ex);
                    }
                }
            }
        }

        public void Send(SendValue value)
        {
            Send(value, DEFAULT_TIMEOUT, DEFAULT_RETRIES, null, null);
        }

        public void Send(SendValue value, Action<List<byte>> timeoutCallBack)
        {
            Send(value, DEFAULT_TIMEOUT, DEFAULT_RETRIES, timeoutCallBack, null);
        }

        public void Send(SendValue value, PacketType type, int retries, Action<List<byte>> timeoutCallBack, Action<List<byte>> retryCallBack)
        {
            Send(value, DEFAULT_TIMEOUT, retries, timeoutCallBack, retryCallBack);
        }

        /// <summary>
        /// A bare frame names no reply: the answer to an ask code is the code after it (003
        /// CODE_PC_CONFIG), or the stop code that ends a stream with nothing to send (WindowLogbook
        /// ends a scan on IoCode.Clear).
        /// </summary>
        public void Send(List<byte> data, int timeout, int retries, Action<List<byte>> timeoutCallBack, Action<List<byte>> retryCallBack)
        {
            Send(new SendValue(data, new List<byte>() { (byte)(new IoPacket(data).Code + 1), (byte)IoCode.Clear }), timeout, retries, timeoutCallBack, retryCallBack);
        }

        /// <summary>
        /// timeout in seconds per attempt; retries = attempts after the first. retryCallBack gets
        /// the frame at each repeat, timeoutCallBack once no attempt was answered.
        /// </summary>
        public void Send(SendValue value, int timeout, int retries, Action<List<byte>> timeoutCallBack, Action<List<byte>> retryCallBack)
        {
            lock (mLock)
            {
                mQueue.Enqueue(new Request() { Value = value, Timeout = timeout, Retries = retries, TimeoutCallBack = timeoutCallBack, RetryCallBack = retryCallBack });
                if (mQueue.Count == 1)
                    SendFirst();
            }
        }

        /// <summary>
        /// Bytes as read from the port. A good frame is raised as PacketReceived and, when the
        /// check function accepts it, answers the request on the wire.
        /// </summary>
        internal void Receive(byte[] data, int count)
        {
            lock (mLock)
            {
                for (int i = 0; i < count; i++)
                {
                    if (data[i] == mStart)
                    {
                        // Bytes before a start byte belong to no complete frame.
                        ReportCorrupt();
                        mInFrame = true;
                    }
                    mFrame.Add(data[i]);
                    if (mInFrame && data[i] == mStop)
                    {
                        List<byte> frame = new List<byte>(mFrame);
                        mFrame.Clear();
                        mInFrame = false;
                        Handle(frame);
                    }
                }
                if (!mInFrame)
                    ReportCorrupt();
            }
        }

        private void Handle(List<byte> frame)
        {
            if (frame.Count < 3)
            {
                Raise(CorruptData, new SerialProtocolEventArgs(frame, SerialProtocolEventArgs.SerialProtocolState.Corrupt));
                return;
            }
            if (Packets.GetCrc(frame) != frame[frame.Count - 2])
            {
                Raise(CrcError, new SerialProtocolEventArgs(frame, SerialProtocolEventArgs.SerialProtocolState.CrcError));
                return;
            }

            Raise(PacketReceived, new SerialProtocolEventArgs(frame, SerialProtocolEventArgs.SerialProtocolState.Input));

            if (mQueue.Count > 0)
            {
                bool answer;
                try
                {
                    answer = mCheck(frame, mQueue.Peek().Value);
                }
                catch (Exception)
                {
                    // The check reads the body without length checks; a short frame is no answer.
                    answer = false;
                }
                if (answer)
                {
                    StopTimer();
                    mQueue.Dequeue();
                    SendFirst();
                }
            }
        }

        private void ReportCorrupt()
        {
            if (mFrame.Count > 0)
            {
                Raise(CorruptData, new SerialProtocolEventArgs(new List<byte>(mFrame), SerialProtocolEventArgs.SerialProtocolState.Corrupt));
                mFrame.Clear();
            }
        }

        // Puts the first request on the wire; those awaiting no reply leave at once. Under mLock.
        private void SendFirst()
        {
            while (mQueue.Count > 0)
            {
                Request first = mQueue.Peek();
                mAttempts = 0;
                Write(first.Value.Data);
                if (first.Value.ReplyCodes.Count > 0)
                {
                    StartTimer(first.Timeout);
                    return;
                }
                mQueue.Dequeue();
            }
        }

        private void Elapsed(int ticket)
        {
            lock (mLock)
            {
                if (ticket != mTicket || mQueue.Count == 0)
                    return;

                Request first = mQueue.Peek();
                if (mAttempts < first.Retries)
                {
                    mAttempts++;
                    Write(first.Value.Data);
                    Call(first.RetryCallBack, first.Value.Data);
                    StartTimer(first.Timeout);
                }
                else
                {
                    StopTimer();
                    mQueue.Dequeue();
                    Call(first.TimeoutCallBack, first.Value.Data);
                    SendFirst();
                }
            }
        }

        private void StartTimer(int seconds)
        {
            StopTimer();
            int ticket = mTicket;
            mTimer = new Timer(o => Elapsed(ticket), null, seconds * 1000, Timeout.Infinite);
        }

        private void StopTimer()
        {
            mTicket++;
            if (mTimer != null)
            {
                mTimer.Dispose();
                mTimer = null;
            }
        }

        // A closed port writes nothing; the request still waits, so its timeout follows.
        private void Write(List<byte> data)
        {
            if (mPort == null || !mPort.IsOpen)
                return;
            try
            {
                mPort.Write(data.ToArray(), 0, data.Count);
                Raise(PacketSend, new SerialProtocolEventArgs(data, SerialProtocolEventArgs.SerialProtocolState.Output));
            }
            catch (Exception ex)
            {
                Fail(ex);
            }
        }

        private void Read(object state)
        {
            SerialPort port = (SerialPort)state;
            byte[] buffer = new byte[256];
            while (true)
            {
                int count;
                try
                {
                    count = port.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception ex)
                {
                    lock (mLock)
                    {
                        // A port closed on purpose ends its reader quietly.
                        if (port == mPort)
                            Fail(ex);
                    }
                    return;
                }
                lock (mLock)
                {
                    if (port != mPort)
                        return;
                    Receive(buffer, count);
                }
            }
        }

        // A port fault closes the port, so IsOpen tells the heartbeat to open it again.
        private void Fail(Exception ex)
        {
            Raise(PortError, new SerialProtocolEventArgs(new List<byte>(), ex is TimeoutException ? SerialProtocolEventArgs.SerialProtocolState.TimoutError : SerialProtocolEventArgs.SerialProtocolState.Error, ex));
            ClosePort();
        }

        private void ClosePort()
        {
            SerialPort port = mPort;
            mPort = null;
            mFrame.Clear();
            mInFrame = false;
            if (port != null)
            {
                try
                {
                    port.Close();
                }
                catch (Exception)
                {
                    // Already gone; nothing left to release.
                }
            }
        }

        private void Raise(VoidGeneric<SerialProtocolEventArgs> handler, SerialProtocolEventArgs args)
        {
            if (mContext != null)
                mContext.Post(o => handler(this, args), null);
            else
                handler(this, args);
        }

        private void Call(Action<List<byte>> callBack, List<byte> data)
        {
            if (callBack == null)
                return;
            if (mContext != null)
                mContext.Post(o => callBack(data), null);
            else
                callBack(data);
        }
    }
}
