namespace RelayOutput.Models
{
    public enum LoginTypes
    {
        /// <summary>User name and password on the relay server (RelayLoginForm).</summary>
        ClassicRelay,

        /// <summary>The identity login page in a browser (SOLVOFENLoginForm).</summary>
        TechSmithLogin
    }
}
