/*
 * An empty internal class with no fields or methods.
 */
namespace bravatia.cppcli.modopts
{
    internal class ThisPointer
    {
    } //ThisPointer
}
