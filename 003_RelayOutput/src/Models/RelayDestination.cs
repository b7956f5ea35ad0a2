namespace RelayOutput.Models
{
    /// <summary>A relay server an identity user may send to, as the directory service lists it.</summary>
    public class RelayDestination
    {
        public string Name { get; set; }

        public string Endpoint { get; set; }

        public string TeamId { get; set; }
    }
}
