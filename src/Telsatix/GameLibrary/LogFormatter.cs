/*
 * Delegate type turning one LogRecord into a string.
 */
namespace Telsatix.GameLibrary
{
	public delegate string LogFormatter(LogRecord record);
}
