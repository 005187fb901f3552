/*
 * Delegate type taking one LogRecord and returning a bool verdict for it.
 */
namespace Telsatix.GameLibrary
{
	public delegate bool LogFilter(LogRecord record);
}
