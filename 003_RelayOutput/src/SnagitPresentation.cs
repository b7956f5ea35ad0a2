/*
 * Data holders for a presentation (title, description, total duration and its recording files) and
 * for each file's path, type, pixel size and duration; a file's Name is recomputed from Path on
 * each access.
 */
using System.Collections.Generic;
using System.IO;

namespace RelayOutput
{
	public class SnagitPresentation
	{
		public string Title { get; set; }
		public string Description { get; set; }
		public IList<SnagitFile> RecordingFiles = new List<SnagitFile>();
		public long Duration = 0;
	}

	public class SnagitFile
	{
		public string Name { get { var fileInfo = new FileInfo(Path); return fileInfo.Name; } }
		public string Path;
		public RelayFileType FileType;
		public int FileWidth;
		public int FileHeight;
		public long FileDuration;
	}
}
