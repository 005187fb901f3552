/*
 * Numeric log severities spaced by ten, from notSet at 0 up to critical at 50.
 */
namespace Telsatix.GameLibrary
{
	public static class LogLevel
	{
		public const int notSet = 0;
		public const int debug = 10;
		public const int info = 20;
		public const int warning = 30;
		public const int error = 40;
		public const int critical = 50;
	}
}
