/*
 * Declares product, an empty public class; the example only counts instances.
 */
namespace Taojinbi
{
    public class product
    {
    }
}
