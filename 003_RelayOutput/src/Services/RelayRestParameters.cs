/*
 * Form fields for one REST call; the client adds its own entries and signs them all.
 */
using System.Collections.Generic;

namespace RelayOutput.Services
{
    public class RelayRestParameters : Dictionary<string, string>
    {
    }
}
