/*
 * Chains several stream finders and returns the first non-null stream, trying them in the order
 * they were added.
 */
using System.Collections.Generic;

namespace Telsatix.GameLibrary.StreamFinders
{
	public class CombinedStreamFinder : IStreamFinder
	{
		bool _isReadOnly;

		List<IStreamFinder> finderList;

		public CombinedStreamFinder (bool isReadOnly)
		{
			_isReadOnly = isReadOnly;
			finderList = new List<IStreamFinder>();
		}

		public bool isReadOnly
		{
			get { return _isReadOnly; }
		}

		public System.IO.Stream FindStream (string path, StreamAccess access)
		{
			foreach (var finder in finderList) {
				var stream = finder.FindStream(path, access);
				if (stream != null) {
					return stream;
				}
			}
			// An empty chain, or no match, gives null.
			return null;
		}
		
		public void AddFinder(IStreamFinder finder)
		{
			// A read-only chain refuses writable finders with InvalidOperationException.
			if (_isReadOnly && !finder.isReadOnly)
			{
				throw new System.InvalidOperationException();
			}
			finderList.Add(finder);
		}
	}
}
