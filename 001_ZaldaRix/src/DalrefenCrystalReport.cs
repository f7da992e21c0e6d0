/*
 * Declares a public class with no members, fields or behavior.
 */
namespace ZaldaRix
{
    public class DalrefenCrystalReport
    {
    }
}
