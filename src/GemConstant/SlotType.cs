/*
 * Three slot categories with lowercase names, numbered implicitly from lord at zero.
 */
namespace GemConstant
{
    public enum SlotType
    {
        lord,
        dragon_knight,
        dragon_emblem
    }
}
