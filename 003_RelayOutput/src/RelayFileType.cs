/*
 * Names each kind of file with a fixed integer value; the specific kinds run from 0 to 18 without
 * gaps.
 */
namespace RelayOutput
{
    public enum RelayFileType
    {
        /// <summary>
        /// AllFiles is -1 so that it can never equal a specific kind.
        /// </summary>
        AllFiles = -1,
        ScreenRecordingFile = 0,
        TableOfContentsFile = 1,
        LogFile = 2,
        XmlMetadataFile = 3,
        OutputMediaFile = 4,
        DestinationFile = 5,
        TranscriptionInputFile = 6,
        TranscriptionOutputFile = 7,

        AutonomyDictionaryFile = 8,

        AutonomyLanguageModelFile = 9,

        CaptioningDataFile = 10,

        EditorSourceFile = 11,

        XmpFile = 12,
        CameraRecordingFile = 13,
        SystemAudioRecordingFile = 14,

        OutputPlayerFile = 15,
        OutputPlayerSupportFile = 16,
        OutputXmlFile = 17,
        ImageFile = 18
    }
}
