/*
 * Actions a tree node responds to: its button, a key, and being entered.
 */
namespace AlvaTix.Views
{
    public interface IActionableNode
    {
        void ButtonAction();
        void KeyAction();
        void NodeEntered();
    }
}
