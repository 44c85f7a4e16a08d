/*
 * Two-way marker of whether something is Optional or Required in a session.
 */
namespace MindWorks.Nimbus
{
    internal enum UsedInSession
    {
        Optional,
        Required
    }
}
