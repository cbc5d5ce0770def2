/*
 * Declares RoutineInitBase, a delegate type that takes no parameters and returns nothing.
 */
namespace Quatevia.ArcanhBase.IHM
{
    public delegate void RoutineInitBase();
}
