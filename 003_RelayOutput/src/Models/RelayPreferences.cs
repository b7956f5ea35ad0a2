namespace RelayOutput.Models
{
    /// <summary>
    /// What RelayPreferencesReaderWriter saves in RelayOutputSettings.xml: the signed-in user and
    /// that user's profiles, the selected ones shown in the output menu.
    /// </summary>
    public class RelayPreferences
    {
        public RelayPreferences()
        {
            Clear();
        }

        public RelayUser RelayUser { get; set; }

        public RelayProfiles Profiles { get; set; }

        /// <summary>A user counts as signed in once the server gave an auth code.</summary>
        public bool IsAuthenticated()
        {
            return RelayUser != null && !string.IsNullOrEmpty(RelayUser.AuthCode);
        }

        public void Clear()
        {
            RelayUser = new RelayUser();
            Profiles = new RelayProfiles();
        }
    }
}
