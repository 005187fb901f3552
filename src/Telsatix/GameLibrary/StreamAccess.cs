/*
 * Access modes for storage streams: Read is 0 and Write is 1.
 */
namespace Telsatix.GameLibrary
{
	public enum StreamAccess
	{
		Read, Write
	}
}
