namespace RelayOutput.Models
{
    public class RelayUser
    {
        public string AuthCode { get; set; }

        public string Email { get; set; }

        public string UserDisplayName { get; set; }

        public string UserName { get; set; }

        /// <summary>An identity user signs in by e-mail address, which is also the user name.</summary>
        public static RelayUser CreateFromTechSmithUser(ObsaDexIdentityUser identityUser)
        {
            return new RelayUser
            {
                Email = identityUser.Email,
                UserDisplayName = identityUser.DisplayName,
                UserName = identityUser.Email
            };
        }
    }
}
