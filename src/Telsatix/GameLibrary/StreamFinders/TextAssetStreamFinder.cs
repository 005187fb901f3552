/*
 * Reads TextAsset resources through Resources.Load and returns their bytes as a memory stream; it
 * is always read-only.
 */
using System.IO;
using UnityEngine;

namespace Telsatix.GameLibrary.StreamFinders
{
	public class TextAssetStreamFinder : IStreamFinder
	{
		public TextAssetStreamFinder (string basePath = "")
		{
			this.basePath = basePath;
		}

		public string basePath { get; private set; }

		public bool isReadOnly
		{
			get { return true; }
		}

		public System.IO.Stream FindStream (string path, StreamAccess access)
		{
			if (access == StreamAccess.Write)
			{
				// Read-only: a Write lookup gives null, so a CombinedStreamFinder goes on to its
				// next finder.
				return null;
			}
			
			var fullPath = Path.Combine(basePath, path);
			var assetPath = ToAssetPath(fullPath);
			
			TextAsset asset = Resources.Load(assetPath, typeof(TextAsset)) as TextAsset;
			if (asset) {
				return new MemoryStream(asset.bytes);
			}
			// No asset at the path gives null.
			return null;
		}
		
		string ToAssetPath (string path)
		{
			return Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path));
		}
	}
}
