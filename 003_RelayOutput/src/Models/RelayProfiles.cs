/*
 * A named list type for a user's BindableProfile entries.
 */
using System.Collections.Generic;
using RelayOutput.Rest;

namespace RelayOutput.Models
{
    public class RelayProfiles : List<BindableProfile>
    {
    }
}
