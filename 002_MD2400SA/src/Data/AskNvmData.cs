using System;
using MisaVia.Protocol;

namespace MD2400SA.Data
{
    /// <summary>
    /// One queued NVM request of a scan. CheckSend, when set, decides just before sending whether
    /// the request still goes out; CallBack runs when the request is taken from the queue.
    /// </summary>
    public class AskNvmData
    {
        public int                  Zone { get; private set; }
        public int                  Detector { get; private set; }
        public SendValue            SendPacket { get; private set; }
        public Func<int, int, bool> CheckSend { get; private set; }
        public Action               CallBack { get; private set; }

        public AskNvmData(int zone, int detector, SendValue sendPacket, Func<int, int, bool> checkSend, Action callBack)
        {
            Zone = zone;
            Detector = detector;
            SendPacket = sendPacket;
            CheckSend = checkSend;
            CallBack = callBack;
        }
    }
}
