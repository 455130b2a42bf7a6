/*
 * Declares an empty public class with no members or behavior.
 */
using System.Web;

namespace Re3ayaApp.Classes
{
    public class RunTimeClass
    {
    }
}
