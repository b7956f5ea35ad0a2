/*
 * Gives the string-to-string dictionary of request parameters passed to DoRestCall a name of its
 * own.
 */
using System.Collections.Generic;

namespace RelayOutput.Rest
{
    public class Parameters : Dictionary<string, string> { }
}
