/*
 * Exception holding only a message; the REST client throws it when no endpoint is configured.
 */
using System;

namespace RelayOutput.Services
{
    public class SnagitRelayException : Exception
    {
        public SnagitRelayException(string message)
            : base(message)
        {
        }
    }
}
