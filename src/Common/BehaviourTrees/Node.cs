/*
 * Declares an empty abstract Node class with no members.
 */
namespace Common.BehaviourTrees
{
    public abstract class Node
    {
    }
}
