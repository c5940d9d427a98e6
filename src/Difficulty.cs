/*
 * These are the difficulty levels of a note chart; Hard, value 0, is the only one.
 */
namespace Evvezo.Data
{
    public enum Difficulty
    {
        Hard
    }
}
