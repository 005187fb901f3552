/*
 * Looks up a Stream by path and StreamAccess mode, with isReadOnly exposed alongside.
 */
using System.IO;

namespace Telsatix.GameLibrary
{
	public interface IStreamFinder
	{
		bool isReadOnly { get; }
		Stream FindStream(string path, StreamAccess access);
	}
}
