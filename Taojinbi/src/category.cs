/*
 * Declares category as an empty public class with no members.
 */
namespace Taojinbi
{
    public class category
    {
    }
}
