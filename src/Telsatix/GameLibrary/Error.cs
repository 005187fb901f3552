/*
 * Error type with no fields and only a public parameterless constructor.
 */
namespace Telsatix.GameLibrary
{
    public class Error
    {
        public Error() { }
    }
}
