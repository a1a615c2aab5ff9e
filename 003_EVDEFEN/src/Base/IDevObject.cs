/*
 * Declares read-write string ID, Code and Text properties plus an untyped Tag object for
 * implementing types.
 */
namespace EVDEFEN.Base
{
    public interface IDevObject
    {
        string ID
        {
            get;
            set;
        }

        string Code
        {
            get;
            set;
        }

        string Text
        {
            get;
            set;
        }

        object Tag
        {
            get;
            set;
        }
    }
}
