/*
 * Opens files under a base directory for reading, or for writing unless the finder is read-only.
 */
using System.IO;

namespace Telsatix.GameLibrary.StreamFinders
{
	public class FileStreamFinder : IStreamFinder
	{
		bool _isReadOnly;

		public string basePath { get; private set; }

		public FileStreamFinder (string basePath, bool _isReadOnly = false)
		{
			Contract.AssertArgumentNotNull (basePath, "basePath");

			this._isReadOnly = _isReadOnly;
			this.basePath = basePath;
		}

		public bool isReadOnly
		{
			get { return _isReadOnly; }
		}

		public System.IO.Stream FindStream (string path, StreamAccess access)
		{
			// Path.Combine returns path itself when it is rooted, which bypasses basePath.
			var outputPath = Path.Combine(basePath, path);
		
			switch (access)
			{
				case StreamAccess.Read:
					if (File.Exists(outputPath)) {
						return File.OpenRead(outputPath);
					}
					// A missing file, and any other access value, gives null.
					break;
					
				case StreamAccess.Write:
					if (isReadOnly) {
						return null;
					}
					// Missing parent directories are created first, and File.Create truncates a
					// file that already exists.
					Directory.CreateDirectory (Path.GetDirectoryName(outputPath));
					return File.Create(outputPath);
			}
			
			return null;
		}
	}
}
