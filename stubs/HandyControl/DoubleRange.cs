/*
 * Stand-in for HandyControl's DoubleRange. Only an event handler's signature names it, so it
 * carries no members.
 */
namespace HandyControl.Data
{
    public struct DoubleRange
    {
    }
}
