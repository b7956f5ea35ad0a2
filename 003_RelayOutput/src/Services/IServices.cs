/*
 * Declares the contracts the relay plug-in's parts use: loading and saving RelayPreferences, REST
 * calls, signing in and fetching profiles, reading the uploader's configuration, requests over a
 * pipe, and listing and writing relay destinations. Several methods return a bool and hand their
 * results back through out parameters.
 */
using System.Collections.Generic;
using RelayOutput.Models;

namespace RelayOutput.Services
{
    // The service interfaces the plug-in's classes implement and their callers hold.

    public interface IRelayOAuthTokenLoader
    {
        /// <summary>The identity user the host left for the plug-in, or null.</summary>
        ObsaDexIdentityUser ObsaDexIdentityUser { get; }
    }

    public interface IRelayPreferencesReaderWriter
    {
        RelayPreferences LoadRelayPreferences();

        void SaveRelayPreferences(RelayPreferences relayPreferences);
    }

    public interface IRelayRestClient
    {
        string DoRestCall(string method, RelayRestParameters relayRestParameters);

        void RefreshEndpoint();
    }

    public interface IRelayService
    {
        bool Authenticate(string userName, string password, out RelayUser relayUser);

        RelayUser ConvertTechSmithIdentityUserToRelayUser(ObsaDexIdentityUser techSmithIdentityUser);

        /// <summary>
        /// Takes an auth code and returns RelayProfiles, which is a List of BindableProfile.
        /// </summary>
        RelayProfiles GetProfilesForUser(string authCode);

        LoginTypes GetLoginType(out string loginUrl);

        void ChangeDestination();
    }

    public interface IUploaderConfig
    {
        string ApiKey { get; }

        string ApiVersion { get; }

        string ComputerName { get; }

        string UploaderVersion { get; }

        string EndpointForHyperlink { get; }

        string Endpoint { get; }

        string TeamId { get; }

        bool IgnoreSsl { get; }

        bool IsUploaderConfigured();

        bool IsProperUploaderInstalled();
    }

    public interface INamedPipeCommunicator
    {
        /// <summary>
        /// shouldUseObsaDexLogin is a bool?, so a caller must handle null as well as true and
        /// false.
        /// </summary>
        bool SendGetLoginTypeRequest(out bool? shouldUseObsaDexLogin, out string obsaDexLoginUrl);

        bool SendGetPresentationUrlRequest(string presentationCreationDateTime, out string presentationUrl, out int errorCode);

        bool SendUploadRequest(byte[] bytes);

        bool SendUsageData(byte[] bytes);
    }

    public interface IRelayDestinationsService
    {
        /// <summary>The destinations the identity user with this token may send to.</summary>
        IList<RelayDestination> GetDestinations(string oAuthToken);
    }

    /// <summary>
    /// RelayDestinationsFileWriter writes the given destination's Endpoint into both
    /// DefaultEndpoint and Endpoint, and its TeamId into TeamId, in the uploader's config file.
    /// </summary>
    public interface IRelayDestinationsFileWriter
    {
        /// <summary>Makes the destination the uploader's endpoint.</summary>
        void WriteDestination(RelayDestination destination);
    }
}
