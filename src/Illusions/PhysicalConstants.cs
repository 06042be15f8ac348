/*
 * Holds one tunable physics value, FallingHeight, which starts at 4.
 */
namespace Illusions
{
    public class PhysicalConstants
    {
        public float FallingHeight = 4;
    }
}
