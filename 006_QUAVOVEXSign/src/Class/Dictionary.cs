/*
 * Declares an empty one-parameter generic type with no members or behavior.
 */
namespace QUAVOVEX.Sign.Class
{
    public class Dictionary<T>
    {
        public Dictionary()
        {
        }
    }
}
