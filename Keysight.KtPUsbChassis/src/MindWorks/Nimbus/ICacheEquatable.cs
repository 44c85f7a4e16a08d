/*
 * Contract for one equality test, IsEqualTo, accepting any object.
 */
namespace MindWorks.Nimbus
{
    internal interface ICacheEquatable
    {
        bool IsEqualTo(object obj);
    }
}
