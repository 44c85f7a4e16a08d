/*
 * Three-way choice, None, Up or Down, of coercion style.
 */
namespace MindWorks.Nimbus
{
    public enum CoercionStyle
    {
        None,
        Up,
        Down
    }
}
