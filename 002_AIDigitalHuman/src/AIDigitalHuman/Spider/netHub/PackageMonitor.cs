/*
 * Tracks sent SendBuffers that are waiting for a reply, in a HashSet filled through preSend.
 * preReceive removes and returns the buffer whose request id matches. preReceiveAction returns the
 * first buffer whose action matches and leaves it registered, so one listener keeps receiving
 * later messages of that action. A scan loop started by StartTask removes buffers older than their
 * timeout and calls their response with a "timeout" key.
 */
using System;
using System.Collections.Generic;

namespace FendaTo.Spider.netHub
{
    internal class PackageMonitor
    {
        private const string rootName = "[PackageMonitor]";

        public static int SCAN_INTERVAL_TIME = 10000;

        /// <summary>
        /// Computed once when the type initializes: 10000 * 2 = 20000. Changing SCAN_INTERVAL_TIME
        /// later does not update it.
        /// </summary>
        public static int SCAN_BEGIN_DELAY = SCAN_INTERVAL_TIME * 2;

        private static PackageMonitor _instance;

        public static PackageMonitor Instance
        {
            get
            {
                if (_instance == null)
                {
                    CreateInstance();
                }
                return _instance;
            }
        }

        public static void CreateInstance()
        {
            if (_instance == null)
            {
                _instance = new PackageMonitor();
            }
        }


        /// <summary>
        /// Shared between the scan loop, preSend and the lookups, with no lock around it.
        /// </summary>
        private HashSet<SendBuffer> hashSet = new HashSet<SendBuffer>() ;

        internal void preSend(SendBuffer buffer)
        {
            hashSet.Add(buffer);
        }

        internal void StartTask()
        {
            ScanTimeoutTask();
        }

        private async void ScanTimeoutTask()
        {

            bool isStopCheck = false;
            while (!isStopCheck)
            {
                // Iterates over a copy, so removing expired buffers inside the loop does not
                // invalidate the enumerator.
                foreach (SendBuffer buffer in new List<SendBuffer>(hashSet))
                {
                    // Age is the current Unix time in milliseconds minus sendTime. For example,
                    // sendTime 1000, now 6500 and timeout 5000 gives 5500 > 5000, so the buffer
                    // expires.
                    bool check = (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds - buffer.sendTime > buffer.timeout;
                    if (check)
                    {
                        hashSet.Remove(buffer);
                        Dictionary<string, string> map = new Dictionary<string, string>();
                        map.Add("timeout","");
                        // Called with no null check, so every registered buffer is expected to
                        // carry a response callback.
                        buffer.response.Invoke(map);
                    }
                }

            }
        }



        public SendBuffer preReceive(SocketMessage.ActionEntity mes)
        {

           
            // Returning right after Remove keeps the foreach from continuing over the changed set.
            foreach (SendBuffer buffer in hashSet)
            {
                if (mes.id == buffer.getRequestId())
                {
                    hashSet.Remove(buffer);
                    return buffer;
                }
            }
            return null;
        }



        public SendBuffer preReceiveAction(string mestype)
        {
           
            foreach (SendBuffer buffer in hashSet)
            {
                // When several buffers share one action, the set's enumeration order decides which
                // one is returned.
                if (mestype == buffer.getAction())
                { 
                    return buffer; 
                }
            }
            return null;
        }
    }
}
