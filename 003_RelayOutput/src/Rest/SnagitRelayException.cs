/*
 * An exception that carries only a message and adds nothing to Exception.
 */
using System;

namespace RelayOutput.Rest
{
    public class SnagitRelayException : Exception
    {
        #region Constructors

        public SnagitRelayException(string message) : base(message) { }

        #endregion
    }
}
