/*
 * Empty base that Label, List and Input derive from, so a page can hold them in one collection.
 */
namespace Survey.Models.Basic
{
    public class Component
    {
    }
}
