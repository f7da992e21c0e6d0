/*
 * Declares a class with no members, visible only within its assembly.
 */
namespace ZaldaRix
{
    class DalrefenParameters
    {
    }
}
