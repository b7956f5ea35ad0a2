/*
 * Carries one profile's title, id, selection flag, and whether it accepts image or video uploads.
 */
namespace RelayOutput.Rest
{
    public class BindableProfile
    {
        public string Title { get; set; }

        public string ProfileId { get; set; }

        public bool Selected { get; set; }

        public bool SupportsImageUploads { get; set; }

        public bool SupportsVideoUploads { get; set; }
    }
}
