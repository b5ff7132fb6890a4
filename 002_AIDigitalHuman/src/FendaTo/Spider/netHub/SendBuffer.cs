namespace FendaTo.Spider.netHub
{
    using System;
    using System.Collections.Generic;

    #nullable enable

    internal class SendBuffer
    {
        public SocketMessage? message;
        public Action<Dictionary<string, string>>? response;
        public bool isInterval = false;
        public String? getRequestId() { return message!.getMessageId(); }

        public string? getAction() { return message!.getMessageAction();}

        public long timeout = DEFAULT_TIMEOUT;

        public SendBuffer() { }

        public long sendTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        private static long DEFAULT_TIMEOUT = 10000;

    }
}
