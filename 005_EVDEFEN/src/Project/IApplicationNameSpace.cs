/*
 * Declares one method that takes an action and arguments and returns an object.
 */
namespace EVDEFEN.Project
{
    public interface IApplicationNameSpace
    {
        object DoAction(object action, object args);
    }
}
